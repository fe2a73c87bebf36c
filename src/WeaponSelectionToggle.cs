/*
 * One toggle in the weapon picker for the multiplayer settings, working on either the loadout list
 * or the spawn-weapon list. It stores a WeaponDesignation and shows the weapon's name and image.
 * Selection flips only when MultiplayerGameSettings accepts the change, and the animator's
 * "selected" bool mirrors the field.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectionToggle : MonoBehaviour
{
	[HideInInspector] public Button button;
	[HideInInspector] public bool isLoadout;
	public WeaponDesignation weapDes;
	public WeaponType weaponType;
	public float weaponId;
	public bool selected;
	
	Animator toggleAnimator;
	Text weaponNameText;
	Image weaponImage;
	
	/// <summary>
	/// Each child is looked up on its own, so a missing child leaves only that reference null.
	/// </summary>
	void Awake ()
	{
		Transform details = transform.FindChild ("WeaponDetails");
		
		if (details != null) {
			toggleAnimator = details.GetComponent<Animator> ();
			
			Transform name = details.FindChild ("Text_WeaponName");
			
			if (name != null) {
				weaponNameText = name.GetComponent<Text> ();
			}
			
			Transform image = details.FindChild ("Image_Weapon");
			
			if (image != null) {
				weaponImage = image.GetComponent<Image> ();
			}
		}
		
		Transform b = transform.FindChild ("Button");
		
		if (b != null) {
			button = b.GetComponent<Button> ();
		}
	}
	
	void OnEnable ()
	{
		// Only a true value is applied again on enable; a false value leaves the animator as it
		// is.
		if (selected) {
			toggleAnimator.SetBool ("selected", selected);
		}
	}
	
	public void toggleSelected ()
	{
		if (MultiplayerGameSettings.shared != null) {
			if (isLoadout) {
				// The settings decide whether the change is allowed; when they return false, the
				// selection and the animator stay as they were.
				if (MultiplayerGameSettings.shared.loadoutWeaponDesignationToggled (this.weapDes)) {
					selected = !selected;
					
					toggleAnimator.SetBool ("selected", selected);
				}
			} else {
				if (MultiplayerGameSettings.shared.spawnWeaponDesignationToggled (this.weapDes)) {
					selected = !selected;
					
					toggleAnimator.SetBool ("selected", selected);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the state directly without asking MultiplayerGameSettings, for restoring saved choices.
	/// </summary>
	public void setSelectedFromInitial (bool isSelected)
	{
		selected = isSelected;
		
		toggleAnimator.SetBool ("selected", selected);
	}
	
	public void setWeapon (Weapon weap)
	{
		weaponNameText.text = weap.getLocalisedDisplayName ();
		weaponImage.sprite = weap.weaponWheelImage;


		
		this.weapDes = new WeaponDesignation (weap.weaponClass, weap.weaponSubId);
	}
	
	public void setGrenade (Grenade nade)
	{
		weaponNameText.text = nade.getLocalisedDisplayName ();
		weaponImage.sprite = nade.wheelImage;
		
		this.weapDes = new WeaponDesignation (WeaponType.grenade, nade.id);
	}
	
	// this is here for setting up the ui for loadouts when reloaded
	public void setWeaponDetails (WeaponType type, float id){
		// The designation is set even when the registry has no matching item; in that case the
		// name and image stay as they were.
		this.weapDes = new WeaponDesignation (type, id);
		
		if (type == WeaponType.grenade) {
			// Grenade IDs are cast to int for the registry lookup, while weapons are looked up
			// with the float ID.
			Grenade nade = GrenadeRegistry.registry.getGrenadeWithId ((int)id);
			
			if (nade != null) {
				this.weaponNameText.text = nade.getLocalisedDisplayName ();
				this.weaponImage.sprite = nade.wheelImage;
			}
		} else {
			Weapon weap = WeaponRegistry.registry.getWeaponWithTypeAndId (type, id);
			
			if (weap != null) {
				this.weaponNameText.text = weap.getLocalisedDisplayName ();
				this.weaponImage.sprite = weap.weaponWheelImage;
			}
		}
	}
}
