using UnityEngine;

/// <summary>A grenade lying in the world ("GunPickupCollider"): the grenade of an id, and the grenades it comes with.</summary>
public class GrenadePickup : Pickup
{
	public float grenadeId;
	public int ammoToStart;
	public WeaponSpawnPad parentPad;
}
