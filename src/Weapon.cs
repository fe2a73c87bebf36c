using UnityEngine;

/// <summary>
/// One weapon of the registry: a class (WeaponType) and a sub id within it, its figures, its
/// projectile and its wheel image. Names and descriptions are looked up by class and sub id.
/// </summary>
[System.Serializable]
public class Weapon
{
	public string weaponName;
	public WeaponType weaponClass;
	public float weaponSubId;
	public WeaponType ammoType;

	public float weaponPower;
	public float rateOfFire;
	public float panicRadius;
	public float weaponBackForce;
	public bool shouldAlwaysPointWhereAiming;
	public bool useTextDescription;

	public WeaponProjectile projectile;
	public Sprite weaponWheelImage;

	string stringCode(string prefix)
	{
		return prefix + (int)weaponClass + "_" + weaponSubId;
	}

	public string getLocalisedDisplayName()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode(stringCode("VELVELOR_WEAPONNAME_"));
		}
		return weaponName;
	}

	public string getLocalisedDescription()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode(stringCode("VELVELOR_WEAPONDESC_"));
		}
		return weaponName;
	}

	public string getLocalisedKilledText()
	{
		if (LocalizableStrings.shared != null) {
			return LocalizableStrings.shared.getStringForStringCode(stringCode("VELVELOR_WEAPONKILLED_"));
		}
		return weaponName;
	}
}
