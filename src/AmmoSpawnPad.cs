using UnityEngine;

/// <summary>
/// A pad in a multiplayer level that offers ammo of one weapon type. The level sets the amount
/// from the match's loadout; once the ammo box is picked up it comes back after respawnTime.
/// </summary>
public class AmmoSpawnPad : MonoBehaviour
{
	public WeaponType weaponTypeToSpawn;
	public int ammoAmountToSpawn;
	public GameObject ammoBox;
	public float respawnTime = 10f;

	public void ammoPickedUp()
	{
		ammoBox.SetActive(false);
		Invoke("respawnAmmo", respawnTime);
	}

	void respawnAmmo()
	{
		ammoBox.SetActive(true);
	}
}
