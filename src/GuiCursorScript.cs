using UnityEngine;

/// <summary>
/// The cursor drawn on the GUI canvas. It follows the aiming cursor, or the real mouse while a
/// special weapon is held; its animator shows the obstructed and special states.
/// </summary>
public class GuiCursorScript : MonoBehaviour
{
	public static GuiCursorScript shared;

	public Animator mainAnim;

	[HideInInspector]
	public bool shouldFollowRealMousePos;

	void Awake()
	{
		shared = this;
	}

	void LateUpdate()
	{
		transform.position = shouldFollowRealMousePos ? Input.mousePosition : MouseCursorScript.controllerScreenPos;
	}
}
