/*
 * Drives the nine-segment weapon wheel while its canvas is enabled. On enabling, it binds each
 * segment to a weapon type or a special slot and plays the entry animation. Each frame it turns
 * the controller stick or the cursor into an angle measured clockwise from straight up. It passes
 * that angle to the highlight animator and highlights the segment whose 40-degree sector contains
 * it. The static isShowing flag tells WeaponWheelController whether the wheel is open, and that
 * controller also calls resetAll here.
 */
using UnityEngine;

public class WeaponWheelCanvas : MonoBehaviour {
	/// <summary>
	/// Selects which stick steers the wheel under controller input. It switches to whichever stick
	/// most recently left its rest position and keeps that choice until the other stick does.
	/// </summary>
	private ControllerAxisInUse axisActive;
	public Animator highlightAnim;
	public WeaponWheelSegment unarmed;
	public WeaponWheelSegment melee;
	public WeaponWheelSegment pistol;
	public WeaponWheelSegment rifle;
	public WeaponWheelSegment sniper;
	public WeaponWheelSegment special;
	public WeaponWheelSegment grenade;
	public WeaponWheelSegment clothing;
	public WeaponWheelSegment pet;
	/// <summary>
	/// True only for the first Update after OnEnable. That pass forces every segment's highlight
	/// and the center details to refresh, even if the same sector is highlighted as at the last
	/// opening.
	/// </summary>
	private bool initWheel;
	/// <summary>
	/// Read by WeaponWheelController to choose between showing and hiding the wheel.
	/// </summary>
	public static bool isShowing = false;
	/// <summary>
	/// Degrees clockwise from straight up. OnEnable never resets it, so while the stick rests it
	/// keeps its last value, even from an earlier opening.
	/// </summary>
	public float angle;

	// Use this for initialization
	void OnEnable ()
	{
		// Binding on every enable reloads each segment's image, ammo count and selected state from
		// the current inventory.
		isShowing = true;
		initWheel = true;
		this.unarmed.setWeaponType (WeaponType.unarmed);
		this.melee.setWeaponType (WeaponType.melee);
		this.pistol.setWeaponType (WeaponType.pistol);
		this.rifle.setWeaponType (WeaponType.rifle);
		this.sniper.setWeaponType (WeaponType.sniper);
		this.special.setWeaponType (WeaponType.special);
		// These three are special slots rather than holster weapons, so their images come from the
		// grenade, outfit and pet lists.
		this.grenade.setSpecialSegmentType (SpecialSegmentType.grenade);
		this.clothing.setSpecialSegmentType (SpecialSegmentType.clothing);
		this.pet.setSpecialSegmentType (SpecialSegmentType.pet);
		GetComponent<Animator> ().SetTrigger ("enterWheel");
	}

	/// <summary>
	/// The flag is cleared on both disable and destroy, so it cannot stay true once this canvas is
	/// inactive.
	/// </summary>
	void OnDisable ()
	{
		isShowing = false;
	}

	void OnDestroy ()
	{
		isShowing = false;
	}

	void Update()
	{
		if (GameControls.controls.GetInputState () == InputState.Controller) {
			PL_InputManager inputManager = PLManager.Get().InputManager;
			// If both sticks leave rest in the same frame, this check runs second and picks the
			// aim stick.
			if (inputManager.HasJustMovedFromRest (PL_InputManager.EJoyPadSticks.Primary)) {
				this.axisActive = ControllerAxisInUse.movementAxis;
			}
			if (inputManager.HasJustMovedFromRest (PL_InputManager.EJoyPadSticks.Secondary)) {
				this.axisActive = ControllerAxisInUse.aimAxis;
			}

			float horiz = 0;
			float vert = 0;
			if (this.axisActive == ControllerAxisInUse.movementAxis) {
				horiz = GameControls.controls.getHorizontalAxis();
				vert = GameControls.controls.getVerticalAxis();
			} else {
				horiz = GameControls.controls.getHorizontalAim();
				vert = GameControls.controls.getVerticalAim();
			}

			if (horiz != 0 || vert != 0) {
				Vector2 stickDirection = new Vector2 (horiz, vert);
				// Deflections of 0.3 or less leave angle at its previous value, so the highlight
				// holds while the stick returns to rest.
				if (stickDirection.magnitude > 0.3f) {
					// Atan2 takes (y, x), so passing (horiz, vert) measures clockwise from up. For
					// example, right (1, 0) gives 90 and down (0, -1) gives 180.
					this.angle = Mathf.Atan2 (horiz, vert);
					this.angle *= Mathf.Rad2Deg;
					// Left-side directions come out between -180 and 0. Adding 360 moves them to
					// 180 through 360, so left (-1, 0) gives -90, which becomes 270.
					if (horiz < 0) {
						this.angle = 360 + this.angle;
					}
				}
			}
		} else {
			// Uses the same convention, with the cursor's offset from the screen center as the
			// direction. There is no dead zone here.
			this.angle = Mathf.Atan2 (MouseCursorScript.controllerScreenPos.x - Screen.width / 2, MouseCursorScript.controllerScreenPos.y - Screen.height / 2);
			this.angle *= Mathf.Rad2Deg;
			if (MouseCursorScript.controllerScreenPos.x < Screen.width / 2) {
				this.angle = 360 + this.angle;
			}
		}

		// The cast truncates, so 39.9 becomes 39 and stays in the first sector.
		int angleToUse = (int)angle;

		this.highlightAnim.SetInteger ("inputAngle", angleToUse);
		// Nine 40-degree sectors run clockwise from the top: rifle, sniper, special, grenade,
		// clothing, pet, unarmed, melee and pistol. Each block sets one segment true and the rest
		// false, and only the true call can refresh the shared center details. For example, angle
		// 130 falls in 120 to 160 and highlights grenade.
		if (0 <= angleToUse && angleToUse < 40 || angleToUse > 360) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (true, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (40 <= angleToUse && angleToUse < 80) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (true, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (80 <= angleToUse && angleToUse < 120) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (true, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (120 <= angleToUse && angleToUse < 160) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (true, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (160 <= angleToUse && angleToUse < 200) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (true, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (200 <= angleToUse && angleToUse < 240) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (true, initWheel);
		}
		if (240 <= angleToUse && angleToUse < 280) {
			this.unarmed.setHighlighted (true, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (280 <= angleToUse && angleToUse < 320) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (true, initWheel);
			this.pistol.setHighlighted (false, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}
		if (320 <= angleToUse && angleToUse < 360) {
			this.unarmed.setHighlighted (false, initWheel);
			this.melee.setHighlighted (false, initWheel);
			this.pistol.setHighlighted (true, initWheel);
			this.rifle.setHighlighted (false, initWheel);
			this.sniper.setHighlighted (false, initWheel);
			this.special.setHighlighted (false, initWheel);
			this.grenade.setHighlighted (false, initWheel);
			this.clothing.setHighlighted (false, initWheel);
			this.pet.setHighlighted (false, initWheel);
		}

		// After this, the center details refresh only when the highlighted segment changes.
		if (initWheel) {
			initWheel = false;
		}
	}

	/// <summary>
	/// A segment calls this just before marking itself selected, so only the confirmed segment
	/// keeps isSelected.
	/// </summary>
	public void clearSelectedFlags()
	{
		this.unarmed.setSelected (false);
		this.melee.setSelected (false);
		this.pistol.setSelected (false);
		this.rifle.setSelected (false);
		this.sniper.setSelected (false);
		this.special.setSelected (false);
		this.grenade.setSelected (false);
		this.clothing.setSelected (false);
		this.pet.setSelected (false);

	}

	/// <summary>
	/// Passes the end of the hide sequence to the controller, which applies pending changes, hides
	/// the wrapper and resumes play.
	/// </summary>
	public void hidingFinished()
	{
		WeaponWheelController.controller.hidingFinished ();
	}

	/// <summary>
	/// The controller calls this when a cycle animation has stayed busy for over two seconds. It
	/// restarts each segment's animators and clears the segments' own busy flags.
	/// </summary>
	public void resetAll()
	{
		this.unarmed.reset ();
		this.melee.reset ();
		this.pistol.reset ();
		this.rifle.reset ();
		this.sniper.reset ();
		this.special.reset ();
		this.grenade.reset ();
		this.clothing.reset ();
		this.pet.reset ();
	}
		
}
