/*
 * Update decides attacks only on the copy where NemesisSync reports the nemesis as local, and acts
 * by calling NemesisSync's Set methods rather than by hitting anything itself. The public
 * weaponFired, swipeSword, setStriking, setNotStriking and createPanicFireBubble do the bullets,
 * blade hits, animation and panic those calls stand for. Sword strikes and shots share one
 * cooldown, lastAttackTime against fireInterval. The enemies list feeds target switching, which
 * drops destroyed entries as it goes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// A nemesis's attacks. While hunting and able to see his target he fires (a sniper or assault
/// nemesis) at his weapon's rate, or strikes with his sword once in reach (a melee one); each goes
/// through NemesisSync so that the other machines show it. His shots scatter within
/// accuracyOffsetMax, or miss on purpose with alwaysMiss. With shouldSwitchTargets he turns on the
/// nearest of his enemies.
/// </summary>
public class NemesisBallistics : MonoBehaviour {

	public GameObject GrenadePrefab;
	public GameObject muzzleFlashPrefab;
	public Transform gunNub;
	public WeaponType weaponType = WeaponType.rifle;
	public float weaponSubId;
	/// <summary>
	/// Minimum seconds between two attacks of either kind.
	/// </summary>
	public float fireInterval = 0.8f;
	public float swordReach = 2f;
	public float swordForce = 20f;
	/// <summary>
	/// Full width of the cone: the target must lie within half of it either side of forward, so 140
	/// gives 70 degrees each way.
	/// </summary>
	public float angleOfVision = 140f;
	public float firePanicRadius = 15f;
	public LayerMask worldColliderAndLowWallLayerMask;

	[HideInInspector] public GameObject target;
	[HideInInspector] public List<GameObject> enemies = new List<GameObject> ();
	[HideInInspector] public bool isHunting;
	[HideInInspector] public bool shouldSwitchTargets;
	[HideInInspector] public bool alwaysMiss;
	[HideInInspector] public float accuracyOffsetMax = 1f;
	[HideInInspector] public int grenadeAmmo = 3;

	private NemesisPathing pathing;
	private NemesisSync sync;
	private Animator animator;
	/// <summary>
	/// Far in the past, so that the first attack is never held back by fireInterval.
	/// </summary>
	private float lastAttackTime = -100f;

	void Awake(){
		pathing = GetComponent<NemesisPathing> ();
		animator = GetComponent<Animator> ();
		// The sync sits on the parent because this component is on the nemesis's child object.
		if (transform.parent != null) {
			sync = transform.parent.GetComponent<NemesisSync> ();
		}
		if (gunNub == null) {
			gunNub = transform;
		}
		// A mask left at zero is filled with the WorldCollider and LowWallCollider layers, which
		// can block his line of sight.
		if (worldColliderAndLowWallLayerMask == 0) {
			worldColliderAndLowWallLayerMask = 1 << LayerMask.NameToLayer ("WorldCollider") | 1 << LayerMask.NameToLayer ("LowWallCollider");
		}
	}

	/// <summary>
	/// Null enemies and duplicates are ignored.
	/// </summary>
	public void tryAddEnemyToList(GameObject enemy){
		if (enemy != null && !enemies.Contains (enemy)) {
			enemies.Add (enemy);
		}
	}

	void Update(){
		if (!isHunting || sync == null || !sync.isLocal () || (pathing && (pathing.isRagdolling || pathing.behaviourLock)) || GamePauseController.paused) {
			return;
		}
		// Switching runs before the cooldown check, so the target follows the nearest enemy every
		// frame.
		if (shouldSwitchTargets) {
			switchToNearestEnemy ();
		}
		if (target == null || Time.time - lastAttackTime < fireInterval) {
			return;
		}
		Vector3 toTarget = target.transform.position - transform.position;
		// A melee nemesis checks only distance, with no vision cone or line of sight. Striking is
		// set and cleared around the swipe within a single frame.
		if (pathing && pathing.type == NemesisType.melee) {
			if (toTarget.magnitude <= swordReach) {
				lastAttackTime = Time.time;
				sync.SetStriking ();
				sync.SetSwipeSword (transform.position + transform.forward, transform.parent.GetComponent<NetworkIdentity> ().netId);
				sync.SetNotStriking ();
			}
		} else if (Vector3.Angle (transform.forward, toTarget) < angleOfVision / 2f
			&& StaticMethods.calculateVisibilityFromTransformToAnother (transform, target.transform, worldColliderAndLowWallLayerMask, false)) {
			lastAttackTime = Time.time;
			// He aims one unit above the target's position.
			Vector3 aim = target.transform.position + Vector3.up - gunNub.position;
			// With accuracyOffsetMax 1, a hit scatters 0 to 1 units; alwaysMiss pushes the aim
			// exactly 2 units off, beyond any normal scatter, because onUnitSphere has length one.
			float offset = alwaysMiss ? accuracyOffsetMax + 1f : Random.Range (0f, accuracyOffsetMax);
			aim += Random.onUnitSphere * offset;
			sync.SetWeaponFired (gunNub.position, aim.normalized, transform.parent.GetComponent<NetworkIdentity> ().netId);
			sync.SetCreatePanicFireBubble (firePanicRadius);
		}
	}

	void switchToNearestEnemy(){
		float best = float.MaxValue;
		// The loop runs backwards so that removing destroyed entries skips none. With an empty
		// list the target stays as it was.
		for (int i = enemies.Count - 1; i >= 0; i--) {
			if (enemies [i] == null) {
				enemies.RemoveAt (i);
				continue;
			}
			float distance = (enemies [i].transform.position - transform.position).magnitude;
			if (distance < best) {
				best = distance;
				target = enemies [i];
			}
		}
	}

	/// <summary>A pooled bullet of his weapon leaves the muzzle along direction.</summary>
	public void weaponFired(Vector3 position, Vector3 direction, NetworkInstanceId ownerID){
		showMuzzleFlash (position, direction);
		Weapon weapon = WeaponRegistry.staticlyGetWeaponWithTypeAndId (weaponType, weaponSubId);
		// With no weapon found or no projectile controller, only the muzzle flash shows.
		if (weapon == null || ProjectilesInSceneController.controller == null) {
			return;
		}
		if (animator) {
			animator.SetTrigger ("fire");
		}
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition (weapon, position);
		bullet.bulletBody.AddForce (StaticMethods.getFixedRateModifier () * direction * weapon.weaponPower);
		bullet.setOwnerNetworkViewId (ownerID);
		bullet.startCountDownToKill ();
		bullet.bulletTrigger.impactForceModifier = weapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired (false);
	}

	public void showMuzzleFlash(Vector3 position, Vector3 direction){
		if (muzzleFlashPrefab != null) {
			Instantiate (muzzleFlashPrefab, position, Quaternion.LookRotation (direction, Vector3.up));
		}
	}

	public void setStriking(){
		if (animator) {
			animator.SetBool ("isStriking", true);
		}
	}

	public void setNotStriking(){
		if (animator) {
			animator.SetBool ("isStriking", false);
		}
	}

	/// <summary>Everyone within reach of the blade's origin is hit by it, pushed away from it.</summary>
	public void swipeSword(Vector3 origin, NetworkInstanceId strikerId){
		int hitMask = 1 << LayerMask.NameToLayer ("Agents") | 1 << LayerMask.NameToLayer ("Player") | 1 << LayerMask.NameToLayer ("PanicAgent") | 1 << LayerMask.NameToLayer ("BodyGuard") | 1 << LayerMask.NameToLayer ("TargetAgent");
		foreach (Collider col in Physics.OverlapSphere (origin, swordReach, hitMask)) {
			// His own collider is skipped.
			if (col.transform == transform) {
				continue;
			}
			Vector3 force = (col.transform.position - origin).normalized * swordForce;
			// Each collider is tried as a player, then an enforcer, then a civilian, and only the
			// first match is hit. The push has length swordForce and points away from the origin.
			PlayerReactions player = col.GetComponent<PlayerReactions> ();
			if (player) {
				player.hitByMelee (origin, force, strikerId, 0f);
				continue;
			}
			AgentEnforcerReactions enforcer = col.GetComponent<AgentEnforcerReactions> ();
			if (enforcer) {
				enforcer.hitByMelee (origin, force, strikerId);
				continue;
			}
			AgentReactions civilian = col.GetComponent<AgentReactions> ();
			if (civilian) {
				civilian.hitByMelee (origin, force, strikerId);
			}
		}
	}

	/// <summary>Shots scare the civilians within the radius.</summary>
	public void createPanicFireBubble(float radius){
		// Only the Agents layer is searched.
		foreach (Collider col in Physics.OverlapSphere (transform.position, radius, 1 << LayerMask.NameToLayer ("Agents"))) {
			AgentPathing civilian = col.GetComponent<AgentPathing> ();
			if (civilian) {
				civilian.setBeginToPanic (transform.position);
			}
		}
	}
}
