using UnityEngine;

/// <summary>
/// The aiming cursor. With the mouse it sits on the mouse; with a pad the aim stick pushes it
/// about the screen. Its animators show the obstructed and special-weapon states; the laser sight
/// is a line that hides on a weapon switch.
/// </summary>
public class MouseCursorScript : MonoBehaviour
{
	public static MouseCursorScript shared;

	/// <summary>Where the cursor is on the screen, whatever drives it.</summary>
	public static Vector3 controllerScreenPos;

	public Animator animator;
	public Animator modifiedAnimator;
	public LineRenderer laserSight;
	public float controllerCursorSpeed = 900f;

	[HideInInspector]
	public bool isObstructed;

	void Awake()
	{
		shared = this;
		controllerScreenPos = new Vector3(Screen.width / 2, Screen.height / 2, 0);
	}

	void Update()
	{
		if (GameControls.controls == null || GameControls.controls.GetInputState() == InputState.MouseKeyboard) {
			controllerScreenPos = Input.mousePosition;
		} else {
			Vector3 push = new Vector3(GameControls.controls.getHorizontalAim(), GameControls.controls.getVerticalAim(), 0) * controllerCursorSpeed * Time.unscaledDeltaTime;
			controllerScreenPos = new Vector3(Mathf.Clamp(controllerScreenPos.x + push.x, 0, Screen.width), Mathf.Clamp(controllerScreenPos.y + push.y, 0, Screen.height), 0);
		}
	}

	public void hideLaserSight()
	{
		if (laserSight != null) {
			laserSight.enabled = false;
		}
	}
}
