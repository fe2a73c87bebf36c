using UnityEngine;

/// <summary>An ammo box ("AmmoBoxCollider"): some rounds of one weapon type, maybe from a pad.</summary>
public class AmmoPickup : Pickup
{
	public WeaponType ammoType;
	public int ammoAmount;
	public AmmoSpawnPad parentPad;
}
