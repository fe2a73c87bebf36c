/*
 * Each frame, Update decides whether the pad or the keyboard and mouse is in use, from which
 * device gave input this frame. Every public query then reads only that device, with a few
 * exceptions that accept either device. Keyboard keys are looked up by action through the
 * bindings, so rebinding changes them. Update also samples firing for endedFiring and flips the
 * aim and run toggles. LateUpdate stores the d-pad value for begunDPadDown's edge test.
 */
using UnityEngine;

/// <summary>
/// The game's controls, read from the keyboard and mouse (keys from the saved PCKeyBindings) or
/// from a pad (buttons of XboxPcButtonMap, sticks and triggers as named axes). The last device
/// used sets the input state. Settings come from the save's ControlsPreferences.
/// </summary>
public class GameControls : MonoBehaviour
{
	public static GameControls controls;

	/// <summary>
	/// Stick and trigger values at or under 0.2 in magnitude count as zero. For example, a reading
	/// of 0.15 gives 0, while 0.3 is kept as 0.3.
	/// </summary>
	const float k_fDeadZone = 0.2f;
	/// <summary>
	/// For example, a stick at (0.7, 0.7) has a length of about 0.99, which counts as running. At
	/// (0.6, 0.6) the length is about 0.85, which counts as walking.
	/// </summary>
	const float k_fRunStick = 0.9f;

	[HideInInspector]
	public bool aimToggle;
	[HideInInspector]
	public bool runToggle;
	[HideInInspector]
	public bool locatorToggleOff = true;
	[HideInInspector]
	public bool gamepadLockOn;
	[HideInInspector]
	public bool mouseWheelRotateOn;
	[HideInInspector]
	public float zoomLevel = 7f;

	PCKeyBindings keyBindings = new PCKeyBindings();
	ControlsPreferences preferences;
	InputState inputState = InputState.MouseKeyboard;
	bool firingLastFrame;
	bool firingNow;
	float dpadVerticalLastFrame;

	void Awake()
	{
		controls = this;
	}

	void Start()
	{
		// The bindings and preferences of the loaded save, when one is loaded.
		if (GameSaveManager.Instance != null) {
			// Without a save manager, preferences stays null. Then neither toggle flips, and
			// aiming and running follow the held button.
			keyBindings = GameSaveManager.Instance.GetPCKeyBindings();
			preferences = GameSaveManager.Instance.GetControlsPreferences();
			locatorToggleOff = preferences.locatorToggleOff;
			gamepadLockOn = preferences.gamepadLockOn;
			mouseWheelRotateOn = preferences.mouseWheelRotateOn;
			zoomLevel = preferences.zoomLevel;
		}
	}

	void Update()
	{
		// The pad is tested first, so when both devices give input in one frame the controller
		// wins.
		if (padUsed()) {
			inputState = InputState.Controller;
		} else if (keysOrMouseUsed()) {
			inputState = InputState.MouseKeyboard;
		}

		// After this runs, firingLastFrame holds the previous frame's sample, which is what
		// endedFiring compares against.
		firingLastFrame = firingNow;
		firingNow = isFiring();

		// The aim and run keys toggle their state when the preferences say so.
		if (preferences != null && preferences.aimToggleModeOn && aimPressedDown()) {
			aimToggle = !aimToggle;
		}
		// The run toggle only answers the keyboard run key; on the pad, running comes from stick
		// length instead.
		if (preferences != null && preferences.runToggleModeOn && Input.GetKeyDown(key(VELVELOR_KeyAction.eRun))) {
			runToggle = !runToggle;
		}
	}

	void LateUpdate()
	{
		// Storing the value after all Updates lets begunDPadDown in the next frame see a change.
		// It is true for a value of -1 after 0, and false while the d-pad is held down.
		dpadVerticalLastFrame = Input.GetAxisRaw("DPadVertical");
	}

	public InputState GetInputState()
	{
		return inputState;
	}

	KeyCode key(VELVELOR_KeyAction action)
	{
		return keyBindings.getKeyCodeForAction(action);
	}

	static bool pad(XboxPcButtonMap button)
	{
		// Each XboxPcButtonMap value is cast straight to a KeyCode, so every member must carry the
		// number of the Unity joystick key it names.
		return Input.GetKey((KeyCode)button);
	}

	static bool padDown(XboxPcButtonMap button)
	{
		return Input.GetKeyDown((KeyCode)button);
	}

	bool padUsed()
	{
		foreach (XboxPcButtonMap button in System.Enum.GetValues(typeof(XboxPcButtonMap))) {
			if (padDown(button)) {
				return true;
			}
		}
		// Any mouse movement at all counts below, but pad sticks and triggers must pass the dead
		// zone. A resting, slightly drifting stick therefore does not steal the input state.
		return Mathf.Abs(Input.GetAxisRaw("Horizontal")) > k_fDeadZone || Mathf.Abs(Input.GetAxisRaw("Vertical")) > k_fDeadZone
			|| Mathf.Abs(Input.GetAxisRaw("RightStickHorizontal")) > k_fDeadZone || Mathf.Abs(Input.GetAxisRaw("RightStickVertical")) > k_fDeadZone
			|| Input.GetAxisRaw("LeftTrigger") > k_fDeadZone || Input.GetAxisRaw("RightTrigger") > k_fDeadZone;
	}

	bool keysOrMouseUsed()
	{
		foreach (KeyCode bound in keyBindings.aKeyBindings) {
			if (Input.GetKeyDown(bound)) {
				return true;
			}
		}
		return Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2)
			|| Input.GetAxisRaw("Mouse X") != 0f || Input.GetAxisRaw("Mouse Y") != 0f;
	}

	bool onPad()
	{
		return inputState == InputState.Controller;
	}

	// movement

	public float getHorizontalAxis()
	{
		if (onPad()) {
			return deadZoned(Input.GetAxisRaw("Horizontal"));
		}
		// This gives -1, 0 or 1; holding both keys cancels to 0.
		return (Input.GetKey(key(VELVELOR_KeyAction.eRight)) ? 1f : 0f) - (Input.GetKey(key(VELVELOR_KeyAction.eLeft)) ? 1f : 0f);
	}

	public float getVerticalAxis()
	{
		if (onPad()) {
			return deadZoned(Input.GetAxisRaw("Vertical"));
		}
		return (Input.GetKey(key(VELVELOR_KeyAction.eUp)) ? 1f : 0f) - (Input.GetKey(key(VELVELOR_KeyAction.eDown)) ? 1f : 0f);
	}

	public float getHorizontalAim()
	{
		return onPad() ? deadZoned(Input.GetAxisRaw("RightStickHorizontal")) : Input.GetAxisRaw("Mouse X");
	}

	public float getVerticalAim()
	{
		return onPad() ? deadZoned(Input.GetAxisRaw("RightStickVertical")) : Input.GetAxisRaw("Mouse Y");
	}

	static float deadZoned(float value)
	{
		return Mathf.Abs(value) > k_fDeadZone ? value : 0f;
	}

	public bool isRunning()
	{
		if (onPad()) {
			// The axes are already dead-zoned here, so a small drift adds nothing to the length.
			return new Vector2(getHorizontalAxis(), getVerticalAxis()).magnitude > k_fRunStick;
		}
		if (preferences != null && preferences.runToggleModeOn) {
			return runToggle;
		}
		return Input.GetKey(key(VELVELOR_KeyAction.eRun));
	}

	public bool begunJump()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eJump)) || padDown(XboxPcButtonMap.aButton);
	}

	public bool isJumping()
	{
		return Input.GetKey(key(VELVELOR_KeyAction.eJump)) || pad(XboxPcButtonMap.aButton);
	}

	public bool begunCrouch()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eCrouch)) || padDown(XboxPcButtonMap.xButton);
	}

	public bool begunClockwiseCamera()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eCSpin)) || padDown(XboxPcButtonMap.rbButton);
	}

	public bool begunAntiClockwiseCamera()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eCCSpin)) || padDown(XboxPcButtonMap.lbButton);
	}

	public bool begunDPadDown()
	{
		return Input.GetAxisRaw("DPadVertical") < -0.5f && dpadVerticalLastFrame >= -0.5f;
	}

	// weapons

	public bool isFiring()
	{
		return onPad() ? Input.GetAxisRaw("RightTrigger") > k_fDeadZone : Input.GetMouseButton(0);
	}

	public bool endedFiring()
	{
		return firingLastFrame && !isFiring();
	}

	bool aimPressedDown()
	{
		return Input.GetMouseButtonDown(1);
	}

	public bool isAiming()
	{
		if (onPad()) {
			return Input.GetAxisRaw("LeftTrigger") > k_fDeadZone;
		}
		if (preferences != null && preferences.aimToggleModeOn) {
			return aimToggle;
		}
		return Input.GetMouseButton(1);
	}

	/// <summary>
	/// Firing without aiming still turns the player toward the aim.
	/// </summary>
	public bool isAimingOrHasIntent()
	{
		return isAiming() || isFiring();
	}

	public bool isThrowingGrenade()
	{
		// The right stick click (R3) must be held on the pad, and the middle mouse button on
		// mouse.
		return onPad() ? pad(XboxPcButtonMap.r3Button) : Input.GetMouseButton(2);
	}

	public void resetAimAndRunToggles()
	{
		aimToggle = false;
		runToggle = false;
	}

	public void setZoomLevel(float level)
	{
		zoomLevel = level;
		if (preferences != null) {
			preferences.zoomLevel = level;
		}
	}

	// menus and actions

	public bool begunWeaponWheel()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eWeaponWheel)) || padDown(XboxPcButtonMap.selectButton);
	}

	public bool begunSkinChange()
	{
		// A skin lock only blocks the press, while isSkinChangeHeld still reports the held button.
		if (KeyLocking.shared != null && KeyLocking.shared.skinLocked) {
			return false;
		}
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eSkin)) || padDown(XboxPcButtonMap.bButton);
	}

	public bool isSkinChangeHeld()
	{
		return Input.GetKey(key(VELVELOR_KeyAction.eSkin)) || pad(XboxPcButtonMap.bButton);
	}

	public bool clothingButtonPressed()
	{
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eClothing));
	}

	public bool interactKeyDown()
	{
		// This ignores KeyLocking; callers that must respect the interact lock use
		// interactKeyPressed.
		return Input.GetKeyDown(key(VELVELOR_KeyAction.eUse)) || padDown(XboxPcButtonMap.yButton) || padDown(XboxPcButtonMap.l3Button);
	}

	public bool interactKeyPressed()
	{
		if (KeyLocking.shared != null && KeyLocking.shared.interactLocked) {
			return false;
		}
		return interactKeyDown();
	}

	public bool isInteractHeld()
	{
		return Input.GetKey(key(VELVELOR_KeyAction.eUse)) || pad(XboxPcButtonMap.yButton) || pad(XboxPcButtonMap.l3Button);
	}

	public bool backButtonPressed()
	{
		// This is the same pad B press that begunSkinChange reads, so one press can answer both.
		return padDown(XboxPcButtonMap.bButton);
	}

	public bool escapeKeyPressed()
	{
		return Input.GetKeyDown(KeyCode.Escape) || padDown(XboxPcButtonMap.startButton);
	}
}
