using UnityEngine;

/// <summary>
/// A pad in a multiplayer level (tagged WeaponSpawnPad) that offers a weapon or grenade pickup;
/// once it is picked up it comes back after respawnTime.
/// </summary>
public class WeaponSpawnPad : MonoBehaviour
{
	public GameObject weaponPickup;
	public float respawnTime = 20f;

	public void weaponPickedUp()
	{
		Invoke("respawnWeapon", respawnTime);
	}

	void respawnWeapon()
	{
		weaponPickup.SetActive(true);
	}
}
