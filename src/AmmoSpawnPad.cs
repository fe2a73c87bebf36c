using UnityEngine;

/// <summary>
/// A pad in a multiplayer level that offers ammo of one weapon type. The level sets the amount
/// from the match's loadout, and the box picked up gives it; the box comes back after respawnTime.
/// </summary>
public class AmmoSpawnPad : MonoBehaviour
{
	public WeaponType weaponTypeToSpawn;
	public int ammoAmountToSpawn;
	public GameObject ammoBox;
	public float respawnTime = 10f;

	public void ammoPickedUp()
	{
		AmmoPickup box = ammoBox.GetComponentInChildren<AmmoPickup>();
		box.ammoType = weaponTypeToSpawn;
		box.ammoAmount = ammoAmountToSpawn;
		ammoBox.SetActive(false);
		Invoke("respawnAmmo", respawnTime);
	}

	void respawnAmmo()
	{
		ammoBox.SetActive(true);
	}
}
