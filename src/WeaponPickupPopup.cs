using UnityEngine;
using UnityEngine.UI;

/// <summary>A pop-up over the player showing the new weapon: its name and wheel image from the registry.</summary>
public class WeaponPickupPopup : MonoBehaviour
{
	public Text nameText;
	public Image weaponImage;
	public float lifeTime = 2f;

	void Start()
	{
		Destroy(gameObject, lifeTime);
	}

	public void setDisplayWithTypeAndAmount(WeaponType weaponType, float subId)
	{
		Weapon weapon = WeaponRegistry.registry.getWeaponWithTypeAndId(weaponType, subId);
		if (weapon == null) {
			return;
		}
		nameText.text = weapon.getLocalisedDisplayName();
		if (weaponImage != null) {
			weaponImage.sprite = weapon.weaponWheelImage;
		}
	}
}
