using UnityEngine;

/// <summary>
/// What a weapon fires: the projectile prefab, its impact force, the muzzle effects, and whether
/// a shot is sent over the network.
/// </summary>
[System.Serializable]
public class WeaponProjectile
{
	public GameObject projectilePrefab;
	public float impactForce;
	public bool networkable;
	public GameObject muzzleAnimation;
	public GameObject muzzleLight;
}
