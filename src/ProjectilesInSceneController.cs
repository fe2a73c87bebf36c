/*
 * Pools for bullets, muzzle bursts, weapon objects and ricochets live in dictionaries keyed by a
 * string made from the weapon, and each key's pool is created empty on first use. Bullets stay in
 * their list once handed out, and a free one is found by scanning for a switched-off entry.
 * Bursts, weapon objects and ricochets sit in queues, and one taken out is only free again once
 * its owner hands it back through the matching set...Available method. The pools grow on demand,
 * so nothing here has to be called before shooting starts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pools what shooting makes: bullets (by weapon; a killed bullet switches itself off and is
/// handed out again), muzzle bursts (by weapon and by whether the player fired), thrown weapon
/// objects (by weapon) and ricochet effects. A pool that has nothing free makes a new one from the
/// weapon's projectile or muzzle prefab, or from ricochetPrefab. PrePooledWeapons hands in the
/// objects a scene was loaded with.
/// </summary>
public class ProjectilesInSceneController : MonoBehaviour
{
	public static ProjectilesInSceneController controller;

	public GameObject ricochetPrefab;

	Dictionary<string, List<ProjectileDetails>> bullets = new Dictionary<string, List<ProjectileDetails>>();
	Dictionary<string, Queue<BulletBurstTimedReset>> bursts = new Dictionary<string, Queue<BulletBurstTimedReset>>();
	Dictionary<string, Queue<WeaponGameObject>> weaponObjects = new Dictionary<string, Queue<WeaponGameObject>>();
	Queue<RicochetTimedReset> ricochets = new Queue<RicochetTimedReset>();

	void Awake()
	{
		controller = this;
	}

	/// <summary>
	/// The weapon class is written as its number: class 3 with subId 1.5 gives "3_1.5". Stamping
	/// both values on each bullet lets a bullet loaded with a scene be filed under the same key the
	/// shooting code looks up.
	/// </summary>
	static string bulletKey(WeaponType type, float subId)
	{
		return (int)type + "_" + subId;
	}

	static string burstKey(Weapon weapon, bool isPlayerBurst)
	{
		return weapon.weaponName + (isPlayerBurst ? "_player" : "_agent");
	}

	/// <summary>
	/// A missing key gets a fresh empty List or Queue stored under it, so callers never see null.
	/// The new() constraint is what lets one helper build both container types.
	/// </summary>
	static TValue pool<TValue>(Dictionary<string, TValue> pools, string key) where TValue : new()
	{
		TValue found;
		if (!pools.TryGetValue(key, out found)) {
			found = new TValue();
			pools[key] = found;
		}
		return found;
	}

	/// <summary>Takes in the switched-off bullets, bursts, weapon objects and ricochets under root.</summary>
	public void useLoadedSceneToPopulateDictionaries(Transform root)
	{
		// Passing true includes objects that are already inactive. Each one is switched off so the
		// pool counts it as free.
		foreach (ProjectileDetails bullet in root.GetComponentsInChildren<ProjectileDetails>(true)) {
			bullet.gameObject.SetActive(false);
			pool(bullets, bulletKey(bullet.weaponType, bullet.weaponSubId)).Add(bullet);
		}
		foreach (BulletBurstTimedReset burst in root.GetComponentsInChildren<BulletBurstTimedReset>(true)) {
			// Bursts and weapon objects with no weaponUsed are left out, because their key needs
			// the weapon's name.
			if (burst.weaponUsed != null) {
				burst.gameObject.SetActive(false);
				pool(bursts, burstKey(burst.weaponUsed, burst.isPlayerBurst)).Enqueue(burst);
			}
		}
		foreach (WeaponGameObject weaponObject in root.GetComponentsInChildren<WeaponGameObject>(true)) {
			if (weaponObject.weaponUsed != null) {
				weaponObject.gameObject.SetActive(false);
				pool(weaponObjects, weaponObject.weaponUsed.weaponName).Enqueue(weaponObject);
			}
		}
		foreach (RicochetTimedReset ricochet in root.GetComponentsInChildren<RicochetTimedReset>(true)) {
			ricochet.gameObject.SetActive(false);
			ricochets.Enqueue(ricochet);
		}
	}

	/// <summary>A switched-on bullet of the weapon at position, its weapon stamped on it.</summary>
	public ProjectileDetails bulletForWeaponAtPosition(Weapon weapon, Vector3 position)
	{
		List<ProjectileDetails> free = pool(bullets, bulletKey(weapon.weaponClass, weapon.weaponSubId));
		ProjectileDetails bullet = null;
		// The list is walked from the end so that RemoveAt does not shift entries not yet visited.
		// Destroyed entries, which Unity compares as null, are dropped along the way.
		for (int i = free.Count - 1; i >= 0; i--) {
			if (free[i] == null) {
				free.RemoveAt(i);
			} else if (!free[i].gameObject.activeSelf) {
				bullet = free[i];
				break;
			}
		}
		if (bullet == null) {
			// A new bullet joins the list at once, so it is handed out again after killBullet
			// switches it off.
			GameObject made = Instantiate(weapon.projectile.projectilePrefab, position, Quaternion.identity) as GameObject;
			bullet = made.GetComponent<ProjectileDetails>();
			free.Add(bullet);
		}
		bullet.transform.position = position;
		bullet.weaponType = weapon.weaponClass;
		bullet.weaponSubId = weapon.weaponSubId;
		bullet.gameObject.SetActive(true);
		return bullet;
	}

	public void burstForWeaponAtPosition(Weapon weapon, Vector3 position, bool isPlayerBurst, Quaternion rotation)
	{
		Queue<BulletBurstTimedReset> free = pool(bursts, burstKey(weapon, isPlayerBurst));
		// The queue holds only bursts that were handed back, so any dequeued one is free.
		BulletBurstTimedReset burst = free.Count > 0 ? free.Dequeue() : null;
		if (burst == null) {
			// A weapon without a muzzle prefab shows no burst.
			if (weapon.projectile.muzzleAnimation == null) {
				return;
			}
			GameObject made = Instantiate(weapon.projectile.muzzleAnimation, position, rotation) as GameObject;
			// The copy stays off until it is placed and switched on below. A prefab lacking
			// BulletBurstTimedReset is shown once and never pooled.
			made.SetActive(false);
			burst = made.GetComponent<BulletBurstTimedReset>();
			if (burst == null) {
				made.SetActive(true);
				return;
			}
			// Stamping the weapon and the shooter side lets the burst be returned under the same
			// key it came from.
			burst.weaponUsed = weapon;
			burst.isPlayerBurst = isPlayerBurst;
		}
		burst.transform.position = position;
		burst.transform.rotation = rotation;
		burst.gameObject.SetActive(true);
	}

	public void setBurstForWeaponAvailable(Weapon weapon, bool isPlayerBurst, BulletBurstTimedReset burst)
	{
		burst.gameObject.SetActive(false);
		// It is parked at its hideSpot while it waits to be used again.
		burst.transform.position = burst.hideSpot;
		pool(bursts, burstKey(weapon, isPlayerBurst)).Enqueue(burst);
	}

	public void setWeaponObjectAvailableForWeapon(Weapon weapon, WeaponGameObject weaponObject)
	{
		// Without a weapon there is no key, so the object is not pooled.
		if (weapon != null) {
			pool(weaponObjects, weapon.weaponName).Enqueue(weaponObject);
		}
	}

	public void ricochetAtPosition(Vector3 position)
	{
		RicochetTimedReset ricochet = ricochets.Count > 0 ? ricochets.Dequeue() : null;
		if (ricochet == null) {
			// Without a prefab, and with none free, no ricochet is shown.
			if (ricochetPrefab == null) {
				return;
			}
			GameObject made = Instantiate(ricochetPrefab, position, Quaternion.identity) as GameObject;
			made.SetActive(false);
			ricochet = made.GetComponent<RicochetTimedReset>();
		}
		ricochet.transform.position = position;
		ricochet.gameObject.SetActive(true);
	}

	public void setRicochetAvailable(RicochetTimedReset ricochet)
	{
		// It is switched off before it is queued, so the next ricochetAtPosition switches it on
		// fresh.
		ricochet.gameObject.SetActive(false);
		ricochets.Enqueue(ricochet);
	}
}
