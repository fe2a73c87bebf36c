using UnityEngine;

/// <summary>
/// A press that closed a menu must not act again in the game: the menu sets the lock of that
/// button, and it holds until the button is let go.
/// </summary>
public class KeyLocking : MonoBehaviour
{
	public static KeyLocking shared;

	[HideInInspector]
	public bool skinLocked;
	[HideInInspector]
	public bool jumpLocked;
	[HideInInspector]
	public bool interactLocked;

	void Awake()
	{
		shared = this;
	}

	void LateUpdate()
	{
		GameControls controls = GameControls.controls;
		if (controls == null) {
			return;
		}
		if (skinLocked && !controls.isSkinChangeHeld()) {
			skinLocked = false;
		}
		if (jumpLocked && !controls.isJumping()) {
			jumpLocked = false;
		}
		if (interactLocked && !controls.isInteractHeld()) {
			interactLocked = false;
		}
	}
}
