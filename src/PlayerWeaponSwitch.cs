using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws, swaps and puts away the player's weapon. The holstered type is the one the wheel chose;
/// drawing it makes it the selected weapon, shows its object in the hand (one WeaponGameObject
/// under weaponHand per weapon, named after it, in the selected weapon skin) and plays the draw
/// animation; putting it away selects unarmed again. The HUD shows the holstered weapon's and the
/// equipped grenade's images. current is the local player's: in single player from the start, in
/// multiplayer once the level initialises it.
/// </summary>
public class PlayerWeaponSwitch : MonoBehaviour
{
	public static PlayerWeaponSwitch current;

	public Transform weaponHand;
	public Image weaponButtonImage;
	public Image grenadeButtonImage;

	[HideInInspector]
	public WeaponGameObject currentWeaponObject;
	[HideInInspector]
	public Grenade equippedGrenade;

	PlayerWeaponInventory inventory;
	PlayerAnimationController anim;

	void Awake()
	{
		inventory = GetComponent<PlayerWeaponInventory>();
		anim = GetComponent<PlayerAnimationController>();
		if (ApplicationModel.gameType == GameType.singlePlayer) {
			current = this;
		}
	}

	public void initialiseForMP()
	{
		current = this;
		changeToWeaponType(inventory.holsteredWeaponType);
		changeGrenade();
	}

	public void changeToWeaponType(WeaponType type)
	{
		inventory.switchHolsteredWeaponTo(type);
		WeaponHolsterSlot slot = inventory.getHolsterSlotForType(type);
		if (weaponButtonImage != null && slot != null && slot.current != null) {
			weaponButtonImage.sprite = slot.current.weaponWheelImage;
		}
		if (!inventory.weaponHolstered) {
			drawWeapon();
		}
	}

	public void drawWeapon()
	{
		inventory.weaponHolstered = false;
		inventory.setSelectedWeaponType(inventory.holsteredWeaponType);
		Weapon weapon = inventory.selectedWeapon;
		if (weapon != null) {
			anim.setWeaponSelectedFloat((int)weapon.weaponClass);
			anim.setWeaponSubIdFloat(weapon.weaponSubId);
		}
		anim.setDrawWeapon();
		showWeaponObject(weapon);
	}

	public void makeSureWeaponIsPutAway()
	{
		if (inventory.weaponHolstered) {
			return;
		}
		inventory.weaponHolstered = true;
		inventory.setSelectedWeaponType(WeaponType.unarmed);
		anim.setSheathWeapon();
		showWeaponObject(null);
	}

	public void changeGrenade()
	{
		equippedGrenade = inventory.selectedGrenade;
		if (grenadeButtonImage != null && equippedGrenade != null) {
			grenadeButtonImage.sprite = equippedGrenade.wheelImage;
		}
	}

	void showWeaponObject(Weapon weapon)
	{
		if (currentWeaponObject != null) {
			currentWeaponObject.gameObject.SetActive(false);
			currentWeaponObject = null;
		}
		if (weapon == null || weaponHand == null) {
			return;
		}
		Transform held = weaponHand.Find(weapon.weaponName);
		if (held == null) {
			return;
		}
		currentWeaponObject = held.GetComponent<WeaponGameObject>();
		held.gameObject.SetActive(true);
		if (currentWeaponObject != null && currentWeaponObject.skin != null && inventory.selectedSkin != null) {
			currentWeaponObject.skin.material = inventory.selectedSkin.skinMaterial;
		}
	}
}
