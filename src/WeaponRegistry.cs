using UnityEngine;

/// <summary>
/// Every weapon of the game, filled in the inspector. Weapons are found by name or by class and
/// sub id; an unknown one gives null.
/// </summary>
public class WeaponRegistry : MonoBehaviour
{
	public static WeaponRegistry registry;

	public Weapon[] weaponArray = new Weapon[0];

	void Awake()
	{
		registry = this;
	}

	public Weapon getWeaponWithName(string weaponName)
	{
		foreach (Weapon weapon in weaponArray) {
			if (weapon.weaponName == weaponName) {
				return weapon;
			}
		}
		return null;
	}

	public Weapon getWeaponWithTypeAndId(WeaponType type, float subId)
	{
		foreach (Weapon weapon in weaponArray) {
			if (weapon.weaponClass == type && weapon.weaponSubId == subId) {
				return weapon;
			}
		}
		return null;
	}

	/// <summary>
	/// For callers that may run before this registry's Awake: finds the registry in the scene.
	/// </summary>
	public static Weapon staticlyGetWeaponWithTypeAndId(WeaponType type, float subId)
	{
		WeaponRegistry found = registry != null ? registry : FindObjectOfType<WeaponRegistry>();
		return found != null ? found.getWeaponWithTypeAndId(type, subId) : null;
	}
}
