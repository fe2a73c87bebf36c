/*
 * Update acts only for the current instance and only when the player is free to act: not paused,
 * ragdolling or frozen in an animation. fire and throwGrenade both start waitForFireDelay, and its
 * flag blocks firing and throwing alike, so a throw also holds back the next shot for half a
 * second.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

/// <summary>
/// The local player's shooting. Aiming draws the holstered weapon; firing while aiming spends a
/// round and sends a pooled bullet of the weapon forward from its firing nub with a muzzle burst,
/// then waits out the weapon's fire delay (1 / rateOfFire seconds). A shot from a crouch stands
/// the player for it (crouchNeedsReset), and the crouch comes back once the firing stops. The
/// throw button throws the equipped grenade.
/// </summary>
public class PlayerBallistics : MonoBehaviour
{
	/// <summary>
	/// Set in Start only on the instance whose sync reports it local, so other players' copies
	/// return early in Update.
	/// </summary>
	public static PlayerBallistics current;

	public float grenadeThrowForce = 12f;

	[HideInInspector]
	public bool firstShotTaken;
	[HideInInspector]
	public bool fireDelayInAffect;
	[HideInInspector]
	public bool crouchNeedsReset;

	PlayerWeaponInventory inventory;
	PlayerMovement movement;
	PlayerSyncOverflow sync;

	void Awake()
	{
		inventory = GetComponent<PlayerWeaponInventory>();
		movement = GetComponent<PlayerMovement>();
		// The sync is read from the parent, so this component must sit on a child of the networked
		// player object.
		sync = transform.parent.GetComponent<PlayerSyncOverflow>();
	}

	void Start()
	{
		if (sync.isLocal()) {
			current = this;
		}
	}

	void Update()
	{
		if (current != this || GamePauseController.paused || movement.isRagdolling || movement.frozenInAnim) {
			return;
		}
		if (GameControls.controls.isAiming()) {
			if (inventory.weaponHolstered && PlayerWeaponSwitch.current != null) {
				PlayerWeaponSwitch.current.drawWeapon();
			}
			movement.anim.setAiming(true);
			if (GameControls.controls.isFiring() && !fireDelayInAffect) {
				fire();
			}
		} else {
			movement.anim.setAiming(false);
		}
		if (GameControls.controls.endedFiring()) {
			movement.anim.setFiring(false);
		}
		// Waits until the fire button is released, so a held trigger keeps the player standing
		// across consecutive shots.
		if (crouchNeedsReset && !GameControls.controls.isFiring()) {
			crouchNeedsReset = false;
			movement.revertCrouchIfNeeded();
		}
		if (GameControls.controls.isThrowingGrenade() && !fireDelayInAffect) {
			throwGrenade();
		}
	}

	void fire()
	{
		Weapon weapon = inventory.selectedWeapon;
		if (weapon == null || weapon.weaponClass == WeaponType.unarmed || weapon.weaponClass == WeaponType.melee || ProjectilesInSceneController.controller == null) {
			return;
		}
		// When no round is spent there is no shot and no delay, so firing an empty weapon is tried
		// again every frame.
		if (!inventory.useAmmoForWeaponType(weapon.weaponClass)) {
			return;
		}
		firstShotTaken = true;
		if (movement.crouching) {
			movement.setCrouch(true, false);
			crouchNeedsReset = true;
		}
		movement.anim.setFiring(true);
		movement.anim.setFireTrigger();

		WeaponGameObject held = PlayerWeaponSwitch.current != null ? PlayerWeaponSwitch.current.currentWeaponObject : null;
		// Without a held weapon object or its nub, the bullet starts one unit above the player's
		// position.
		Vector3 origin = held != null && held.firingNub != null ? held.firingNub.position : transform.position + Vector3.up;
		Vector3 direction = transform.forward;
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition(weapon, origin);
		bullet.bulletBody.AddForce(StaticMethods.getFixedRateModifier() * direction * weapon.weaponPower);
		bullet.setOwnerNetworkViewId(sync.netId);
		bullet.startCountDownToKill();
		bullet.bulletTrigger.impactForceModifier = weapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired(false);
		ProjectilesInSceneController.controller.burstForWeaponAtPosition(weapon, origin, true, Quaternion.LookRotation(direction, Vector3.up));

		// For example, a rateOfFire of 4 gives a 0.25 second wait, and zero or below gives a zero
		// delay instead of a division by zero.
		StartCoroutine(waitForFireDelay(weapon.rateOfFire > 0 ? 1f / weapon.rateOfFire : 0f));
	}

	void throwGrenade()
	{
		Grenade grenade = PlayerWeaponSwitch.current != null ? PlayerWeaponSwitch.current.equippedGrenade : inventory.selectedGrenade;
		if (grenade == null || grenade.grenadePrefab == null || !inventory.useAmmoForWeaponType(WeaponType.grenade)) {
			return;
		}
		movement.anim.setThrowing();
		GameObject thrown = Instantiate(grenade.grenadePrefab, transform.position + Vector3.up, Quaternion.identity) as GameObject;
		ProjectileDetails details = thrown.GetComponent<ProjectileDetails>();
		if (details != null) {
			details.setOwnerNetworkViewId(sync.netId);
			details.grenadeId = grenade.id;
		}
		// Forward and up are mixed 2:1, so a horizontal forward gives a speed of about 1.118 × 12
		// ≈ 13.4; the prefab must carry a Rigidbody.
		thrown.GetComponent<Rigidbody>().velocity = (transform.forward + Vector3.up * 0.5f) * grenadeThrowForce;
		GrenadeLife life = thrown.GetComponent<GrenadeLife>();
		if (life != null) {
			life.startCountDown(3.0f);
		}
		StartCoroutine(waitForFireDelay(0.5f));
	}

	IEnumerator waitForFireDelay(float delay)
	{
		fireDelayInAffect = true;
		yield return new WaitForSeconds(delay);
		fireDelayInAffect = false;
	}
}
