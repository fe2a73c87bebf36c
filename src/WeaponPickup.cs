using UnityEngine;

/// <summary>A weapon lying in the world ("GunPickupCollider"): the weapon of a type and sub id, and the rounds it comes with.</summary>
public class WeaponPickup : Pickup
{
	public WeaponType weaponType;
	public float weaponId;
	public int ammoToStart;
	public WeaponSpawnPad parentPad;
}
