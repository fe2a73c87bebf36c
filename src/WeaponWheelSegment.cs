/*
 * Represents one slice of the wheel: a holster weapon type, or a special slot for grenades,
 * outfits or pets. The canvas binds it through setWeaponType or setSpecialSegmentType and sets its
 * highlight every frame. While highlighted, it cycles the slot's items on the anticlockwise and
 * clockwise camera inputs and confirms on fire release or jump. Each cycle plays the weapon
 * animator, whose callbacks swap the image halfway and clear the controller's busy flag at the
 * end. Confirmed choices become pending changes on WeaponWheelController, and every segment writes
 * to the same center-details panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WeaponWheelSegment : MonoBehaviour {
	
	[HideInInspector]public WeaponType weaponType;
	private Animator segAnim;
	private Animator ammoAnim;
	private Animator weaponAnim;
	/// <summary>
	/// The center animators are found through the grandparent, so all segments share one panel and
	/// the last update wins.
	/// </summary>
	private Animator centerCycleAnim;
	private Animator centerDetailsAnim;
	private Text ammoAmount;
	private Text weaponNumberText;
	private Text weaponDescriptionText;
	private Text weaponNameText;
	private Slider fireRateSlider;
	private Slider bulletSpeedSlider;
	private Slider loudnessSlider;
	private Image weaponImage;
	[HideInInspector]public bool highlighted = false;
	[HideInInspector]public bool selected = false;
	[HideInInspector]public int currentSubId;
	[HideInInspector]public int currentIndex;
	/// <summary>
	/// Comes from setWeaponType. While it is null, Update ignores input and the center panel shows
	/// the placeholder.
	/// </summary>
	[HideInInspector]public WeaponHolsterSlot holster = null;
	[HideInInspector]public Weapon weaponToChangeTo = null;
	/// <summary>
	/// Blocks new cycle input from the start of a cycle animation until its halfway callback.
	/// </summary>
	[HideInInspector]public bool cycleAnimationBusy = false;
	[HideInInspector]public SpecialSegmentType specialSegmentType = SpecialSegmentType.none;
	
	// Use this for initialization
	void Awake () {
		// Every lookup uses a child name. If an object is renamed or moved, Find returns null and
		// the following GetComponent throws.
		this.segAnim = GetComponent<Animator>();
		this.ammoAnim = this.transform.Find ("AmmoDisplay").Find ("AmmoDisplayAnimator").GetComponent<Animator> ();
		this.weaponAnim = this.transform.Find ("WeaponDisplay").Find ("WeaponDisplayAnimator").GetComponent<Animator> ();
		this.centerCycleAnim = this.transform.parent.parent.Find ("CentralDetailsGroup").Find ("WeaponCycleAnimator").GetComponent<Animator> ();
		this.centerDetailsAnim = this.transform.parent.parent.Find ("CentralDetailsGroup").Find ("WeaponDetailsAnimator").GetComponent<Animator> ();
		this.ammoAmount = this.ammoAnim.transform.Find ("Ammo").GetComponent<Text> ();
		this.weaponImage = this.weaponAnim.transform.Find ("WeaponImage").GetComponent<Image> ();
		this.weaponNumberText = this.centerCycleAnim.transform.Find ("WeaponNumberText").GetComponent<Text> ();
		this.weaponNameText = this.centerDetailsAnim.transform.Find ("WeaponNameText").GetComponent<Text> ();
        
		this.weaponDescriptionText = this.centerDetailsAnim.transform.Find("JustTextGroup").Find("WeaponDescriptionText").GetComponent<Text>();
		this.fireRateSlider = this.centerDetailsAnim.transform.Find ("FullDetailsGroup").Find ("FireRateSlider").GetComponent<Slider> ();
		this.bulletSpeedSlider = this.centerDetailsAnim.transform.Find ("FullDetailsGroup").Find ("BulletSpeedSlider").GetComponent<Slider> ();
		this.loudnessSlider = this.centerDetailsAnim.transform.Find ("FullDetailsGroup").Find ("LoudnessSlider").GetComponent<Slider> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Only the highlighted segment that has a holster and no cycle before its halfway point
		// reacts to input.
		if (this.highlighted && this.holster != null && !this.cycleAnimationBusy) {

			switch (this.specialSegmentType)
			{
				case SpecialSegmentType.grenade:
					// With one grenade or none, cycling is skipped. Anticlockwise steps forward
					// and clockwise steps back, wrapping at both ends. With 3 grenades, index 2
					// becomes 3 and wraps to 0, and index 0 becomes -1 and wraps to 2.
					if (PlayerWeaponInventory.current.ownedGrenades.Count > 1) {

						if (GameControls.controls.begunAntiClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("right");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerWeaponInventory.current.setSelectedGrenadeIndex (PlayerWeaponInventory.current.selectedGrenadeIndex + 1);
							if (PlayerWeaponInventory.current.selectedGrenadeIndex == PlayerWeaponInventory.current.ownedGrenades.Count) {
								PlayerWeaponInventory.current.setSelectedGrenadeIndex (0);
							}
							PlayerWeaponInventory.current.selectedGrenade = PlayerWeaponInventory.current.ownedGrenades [PlayerWeaponInventory.current.selectedGrenadeIndex];
							// The inventory selection has already changed; this flag only makes
							// hidingFinished call changeGrenade when the wheel closes.
							WeaponWheelController.controller.grenadeChanged = true;
						}
						if (GameControls.controls.begunClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("left");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerWeaponInventory.current.setSelectedGrenadeIndex (PlayerWeaponInventory.current.selectedGrenadeIndex - 1);
							if (PlayerWeaponInventory.current.selectedGrenadeIndex < 0) {
								PlayerWeaponInventory.current.setSelectedGrenadeIndex (PlayerWeaponInventory.current.ownedGrenades.Count - 1);
							}
							PlayerWeaponInventory.current.selectedGrenade = PlayerWeaponInventory.current.ownedGrenades [PlayerWeaponInventory.current.selectedGrenadeIndex];
							WeaponWheelController.controller.grenadeChanged = true;
						}
					}
					break;
				case SpecialSegmentType.pet:
					// Pets cycle the inventory's currentWheelIndex with the same wrapping.
					// Confirming needs at least one pet and stores the pet at that index as the
					// controller's pending pet.
					List<TrackaAnimal> trackas = PlayerTrackaInventory.current.trackas;
					if (trackas.Count > 1) {
						if (GameControls.controls.begunAntiClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("right");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerTrackaInventory.current.currentWheelIndex += 1;
							if (PlayerTrackaInventory.current.currentWheelIndex == trackas.Count) {
								PlayerTrackaInventory.current.currentWheelIndex = 0;
							}
						}
						if (GameControls.controls.begunClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("left");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerTrackaInventory.current.currentWheelIndex -= 1;
							if (PlayerTrackaInventory.current.currentWheelIndex < 0) {
								PlayerTrackaInventory.current.currentWheelIndex = trackas.Count - 1;
							}
						}
					}
					// Confirmation is fire release or a jump press, and it is checked even when
					// only one pet exists.
					if (GameControls.controls.endedFiring () || GameControls.controls.begunJump ()) {
						if (trackas.Count > 0) {
							//Check for trackas to switch!!
							WeaponWheelController.controller.trackaToChangeTo = PlayerTrackaInventory.current.trackas [PlayerTrackaInventory.current.currentWheelIndex];
							this.transform.parent.parent.GetComponent<WeaponWheelCanvas> ().clearSelectedFlags ();
							this.setSelected (true);
							WeaponWheelController.controller.triggerWheelHiding ();
						}
					}

					break;
				case SpecialSegmentType.clothing:
					// The list excludes the civilian outfit and is rebuilt each frame, so
					// currentWheelIndex counts within this filtered list.
					List<Outfit> availableOutfits = PlayerClothing.current.getOwnedOutfitsWithoutCivilian();
					if (availableOutfits.Count > 1) {
						if (GameControls.controls.begunAntiClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("right");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerClothing.current.currentWheelIndex += 1;
							if (PlayerClothing.current.currentWheelIndex == availableOutfits.Count) {
								PlayerClothing.current.currentWheelIndex = 0;
							}
						}
						if (GameControls.controls.begunClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("left");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							PlayerClothing.current.currentWheelIndex -= 1;
							if (PlayerClothing.current.currentWheelIndex < 0) {
								PlayerClothing.current.currentWheelIndex = availableOutfits.Count - 1;
							}
						}
					}
					//Check for outfits to switch!!
					if (GameControls.controls.endedFiring () || GameControls.controls.begunJump ()) {
						if (availableOutfits.Count > 0) {
							// The clothing button is enabled only for an outfit with a nonzero id
							// that differs from the one worn. The wheel closes and this segment is
							// selected either way.
							if (availableOutfits[PlayerClothing.current.currentWheelIndex].id != 0 && availableOutfits[PlayerClothing.current.currentWheelIndex].id != PlayerClothing.current.currentOutfitId) {
								ClothingButton.shared.enableButton(PlayerClothing.current.getOwnedOutfitsWithoutCivilian()[PlayerClothing.current.currentWheelIndex].id);
								ClothingButton.shared.manuallySetToggle(false);
							}
							this.transform.parent.parent.GetComponent<WeaponWheelCanvas> ().clearSelectedFlags ();
							WeaponWheelController.controller.triggerWheelHiding ();
							this.setSelected (true);
						}
					}
					break;
				case SpecialSegmentType.none:
					// Cycling moves the holster's current weapon at once. If this segment holds
					// the equipped type, the pending change follows, so even closing with escape
					// switches to the new weapon.
					if (this.holster.weapons.Count > 1) {
						if (GameControls.controls.begunAntiClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("right");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							this.holster.currentIndex += 1;
							if (this.holster.currentIndex == this.holster.weapons.Count) {
								this.holster.currentIndex = 0;
							}
							this.holster.current = this.holster.weapons [this.holster.currentIndex];
							if (this.selected) {
								WeaponWheelController.controller.weaponToChangeTo = this.holster.current;
							}
						}
						if (GameControls.controls.begunClockwiseCamera ()) {
							this.weaponAnim.SetTrigger ("left");
							this.cycleAnimationBusy = true;
							WeaponWheelController.controller.animationBusy = true;
							this.holster.currentIndex -= 1;
							if (this.holster.currentIndex < 0) {
								this.holster.currentIndex = this.holster.weapons.Count - 1;
							}
							this.holster.current = this.holster.weapons [this.holster.currentIndex];
							if (this.selected) {
								WeaponWheelController.controller.weaponToChangeTo = this.holster.current;
							}
						}
					}

					// Confirming always queues holster.current, even if it is the weapon already
					// held, and then closes the wheel.
					if (GameControls.controls.endedFiring () || GameControls.controls.begunJump ()) {
						if (this.specialSegmentType == SpecialSegmentType.none) {
							WeaponWheelController.controller.weaponToChangeTo = this.holster.current;
							this.transform.parent.parent.GetComponent<WeaponWheelCanvas> ().clearSelectedFlags ();
							this.setSelected (true);
							WeaponWheelController.controller.triggerWheelHiding ();
						}
					}
					break;
			}

		}
	}

	/// <summary>
	/// Called halfway through a cycle animation. A weapon segment rebinds by the new weapon's
	/// class, which refreshes its ammo, image and selected state. A special slot rebinds to re-read
	/// the image at its current index.
	/// </summary>
	public void switchWeaponImageToWaitingWeapon()
	{
		if (this.specialSegmentType == SpecialSegmentType.none) {
			this.setWeaponType (this.holster.current.weaponClass);
		} else {
			this.setSpecialSegmentType(this.specialSegmentType);
		}
		this.updateCenterDetails ();
	}

	/// <summary>
	/// Only this segment's lock is released here, so another cycle can start. The controller's flag
	/// stays set until cycleAnimationFinished, so closing waits for the whole animation.
	/// </summary>
	public void cycleAnimationHalfway()
	{
		this.cycleAnimationBusy = false;
	}

	public void cycleAnimationFinished()
	{
		WeaponWheelController.controller.animationBusy = false;
	}

	/// <summary>
	/// If the inventory has no slot for the type, display and availability stay as they were. The
	/// segment is selected when the holstered weapon type equals the slot's type, so the equipped
	/// weapon shows as selected on opening.
	/// </summary>
	public void setWeaponType(WeaponType type)
	{
		if (PlayerWeaponInventory.current != null) {
			this.holster = PlayerWeaponInventory.current.getHolsterSlotForType (type);
			if (this.holster != null) {
				this.segAnim.SetBool ("isAvailable", true);
				this.ammoAnim.SetInteger ("ammoDisplayType", (int)this.holster.current.ammoType);
				this.weaponImage.sprite = this.holster.current.weaponWheelImage;
				this.ammoAmount.text = PlayerWeaponInventory.current.getAmmoOfType(type).ToString();
				if (PlayerWeaponInventory.current.holsteredWeaponType == 
				    this.holster.holsterType) {
					this.setSelected(true);
				} else {
					this.setSelected(false);
				}
			}

		}
	}

	/// <summary>
	/// Grenades are always marked available. Outfits and pets are marked available only when at
	/// least one exists, and then the image is taken from the item at currentWheelIndex.
	/// </summary>
	public void setSpecialSegmentType(SpecialSegmentType type)
	{
		if (PlayerWeaponInventory.current != null) {
			this.specialSegmentType = type;

			if (type == SpecialSegmentType.grenade) {
				this.segAnim.SetBool ("isAvailable", true);
				this.ammoAnim.SetInteger ("ammoDisplayType", 0);
				this.ammoAmount.text = PlayerWeaponInventory.current.getAmmoOfType (WeaponType.grenade).ToString ();
				this.weaponImage.sprite = PlayerWeaponInventory.current.selectedGrenade.wheelImage;
			} else if (type == SpecialSegmentType.clothing) {
				List<Outfit> availableOutfits = PlayerClothing.current.getOwnedOutfitsWithoutCivilian ();
				if (availableOutfits.Count > 0) {
					this.segAnim.SetBool ("isAvailable", true);
					this.ammoAnim.SetInteger ("ammoDisplayType", 1);
					this.weaponImage.sprite = availableOutfits [PlayerClothing.current.currentWheelIndex].wheelImage;
				}
			} else if (type == SpecialSegmentType.pet) {
				List<TrackaAnimal> availableTrackas = PlayerTrackaInventory.current.trackas;
				if (availableTrackas.Count > 0) {
					this.segAnim.SetBool ("isAvailable", true);
					this.ammoAnim.SetInteger ("ammoDisplayType", 1);
					this.weaponImage.sprite = availableTrackas [PlayerTrackaInventory.current.currentWheelIndex].wheelImage;
				}
			}
		}
	}

	/// <summary>
	/// Fills the shared center panel. Special items show text only, with the sliders set to zero. A
	/// segment with no holster, or an empty outfit or pet list, shows a localized placeholder name,
	/// a dash counter and no cycle hint.
	/// </summary>
	public void updateCenterDetails()
	{
		if (this.holster != null) {
			if (this.specialSegmentType == SpecialSegmentType.grenade) {
				Grenade selectedGrenade = PlayerWeaponInventory.current.selectedGrenade;
				this.centerDetailsAnim.SetBool("showFullDetails", false);
				this.weaponNameText.text = selectedGrenade.getLocalisedDisplayName();
				this.weaponDescriptionText.text = selectedGrenade.getLocalisedDescription();
				// The counter is one-based, so index 1 of 3 owned grenades reads "2 / 3".
				this.weaponNumberText.text = (PlayerWeaponInventory.current.selectedGrenadeIndex + 1).ToString() + " / " + PlayerWeaponInventory.current.ownedGrenades.Count.ToString();
				this.fireRateSlider.value = 0f;
				this.bulletSpeedSlider.value = 0f;
				this.loudnessSlider.value = 0f;
				this.centerCycleAnim.SetBool("weaponCycleAvailable", PlayerWeaponInventory.current.ownedGrenades.Count > 1);
			} else if (this.specialSegmentType == SpecialSegmentType.pet) {
				
				if(PlayerTrackaInventory.current.trackas.Count > 0)
				{
					TrackaAnimal targetAnimal = PlayerTrackaInventory.current.trackas[PlayerTrackaInventory.current.currentWheelIndex];
					this.centerDetailsAnim.SetBool("showFullDetails", false);
					this.weaponNameText.text = targetAnimal.getLocalisedDisplayName();
					this.weaponDescriptionText.text = targetAnimal.getLocalisedDescription();
					this.weaponNumberText.text = (PlayerTrackaInventory.current.currentWheelIndex + 1).ToString() + " / " + PlayerTrackaInventory.current.trackas.Count.ToString();
					this.fireRateSlider.value = 0f;
					this.bulletSpeedSlider.value = 0f;
					this.loudnessSlider.value = 0f;
					this.centerCycleAnim.SetBool("weaponCycleAvailable", PlayerTrackaInventory.current.trackas.Count > 1);
				}
				else
				{
					this.weaponNameText.text = LocalizableStrings.shared.getStringForStringCode ("VELVELOR_WEAPONSTATE_0_0");
					this.weaponDescriptionText.text = string.Empty;
					this.weaponNumberText.text = " - ";
					this.centerDetailsAnim.SetBool("showFullDetails", false);
					this.centerCycleAnim.SetBool("weaponCycleAvailable", false);
				}
			} else if (this.specialSegmentType == SpecialSegmentType.clothing) {
				if (PlayerClothing.current.getOwnedOutfitsWithoutCivilian().Count > 0) {
					Outfit currentTargetOutfit = PlayerClothing.current.getOwnedOutfitsWithoutCivilian()[PlayerClothing.current.currentWheelIndex];
					this.centerDetailsAnim.SetBool("showFullDetails", false);
					this.weaponNameText.text = currentTargetOutfit.getLocalisedDisplayName();
					this.weaponDescriptionText.text = currentTargetOutfit.getLocalisedDescription();
					this.weaponNumberText.text = (PlayerClothing.current.currentWheelIndex + 1).ToString() + " / " + PlayerClothing.current.getOwnedOutfitsWithoutCivilian().Count;
					this.fireRateSlider.value = 0f;
					this.bulletSpeedSlider.value = 0f;
					this.loudnessSlider.value = 0f;
					this.centerCycleAnim.SetBool("weaponCycleAvailable", PlayerClothing.current.getOwnedOutfitsWithoutCivilian().Count > 1);
				} else {
					this.weaponNameText.text = LocalizableStrings.shared.getStringForStringCode ("VELVELOR_WEAPONSTATE_0_0");
					this.weaponDescriptionText.text = string.Empty;
					this.weaponNumberText.text = " - ";
					this.centerDetailsAnim.SetBool("showFullDetails", false);
					this.centerCycleAnim.SetBool("weaponCycleAvailable", false);
				}
			} else if (this.specialSegmentType == SpecialSegmentType.none) {
				// Full details with sliders appear unless the weapon uses a text description. The
				// sliders take rateOfFire, weaponPower and panicRadius directly.
				this.centerDetailsAnim.SetBool ("showFullDetails", !this.holster.current.useTextDescription);
				this.weaponNameText.text = this.holster.current.getLocalisedDisplayName ();
				this.weaponDescriptionText.text = this.holster.current.getLocalisedDescription ();
				this.weaponNumberText.text = (this.holster.currentIndex + 1).ToString () + " / " + this.holster.weapons.Count.ToString ();
				this.fireRateSlider.value = this.holster.current.rateOfFire;
				this.bulletSpeedSlider.value = this.holster.current.weaponPower;
				this.loudnessSlider.value = this.holster.current.panicRadius;
				this.centerCycleAnim.SetBool ("weaponCycleAvailable", this.holster.weapons.Count > 1);
			}
		} else {
			this.weaponNameText.text = LocalizableStrings.shared.getStringForStringCode ("VELVELOR_WEAPONSTATE_0_0");
			this.weaponDescriptionText.text = string.Empty;
			this.weaponNumberText.text = " - ";
			this.centerDetailsAnim.SetBool("showFullDetails", false);
			this.centerCycleAnim.SetBool("weaponCycleAvailable", false);
		}
	}
	
	/// <summary>
	/// Only a change to highlighted, or a forced call, refreshes the panel, so keeping the pointer
	/// in one sector does not rewrite it every frame. Un-highlighting leaves the panel alone for
	/// the next highlighted segment to overwrite.
	/// </summary>
	public void setHighlighted(bool nextState, bool force)
	{
		if (nextState) {
			if (!this.highlighted || force) {
				this.highlighted = true;
				this.updateCenterDetails();
			}
		}
		if (!nextState) {
			if (this.highlighted || force) {
				this.highlighted = false;
			}
		}
	}

	/// <summary>
	/// Keeps the flag and the animator's isSelected parameter in step.
	/// </summary>
	public void setSelected(bool nextState)
	{
		this.selected = nextState;
				
		this.segAnim.SetBool ("isSelected", nextState);
	}
	
	/// <summary>
	/// Clears only this segment's lock; the caller clears the controller's animationBusy.
	/// </summary>
	public void reset()
	{
		this.segAnim.SetTrigger ("reset");
		this.weaponAnim.SetTrigger ("reset");
		this.cycleAnimationBusy = false;
	}

}
