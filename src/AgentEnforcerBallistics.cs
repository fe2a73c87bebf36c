using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// An armed agent's aim: whom it hunts or searches for, what it can see, and its shots at the hunted
/// target while that one is in sight and in front of it (at most one a fireInterval).
/// </summary>
public class AgentEnforcerBallistics : MonoBehaviour {

	public float angleOfVision = 120f;
	public float fireInterval = 0.6f;
	public float maxFireDistance = 30f;
	public LayerMask worldColliderAndLowWallLayerMask;
	public Transform gunNub;

	[HideInInspector] public GameObject target;
	[HideInInspector] public List<GameObject> enemies = new List<GameObject> ();
	[HideInInspector] public bool isHunting;
	[HideInInspector] public bool isSearching;
	[HideInInspector] public bool targetIsIncognito;
	[HideInInspector] public bool shouldDisallowIncognito;
	[HideInInspector] public bool shouldStaySearchingForever;
	[HideInInspector] public bool aimingOverride;
	[HideInInspector] public bool isDisabled;
	[HideInInspector] public bool ignoreFactions;
	[HideInInspector] public float accuracyOffset;
	[HideInInspector] public int grenadeAmmo;

	protected AgentEnforcerPathing enforcerPathing;
	private WeaponInventory inventory;
	private float lastFireTime = -100f;

	public virtual void Awake(){
		enforcerPathing = GetComponent<AgentEnforcerPathing> ();
		inventory = GetComponent<WeaponInventory> ();
		if (worldColliderAndLowWallLayerMask == 0) {
			worldColliderAndLowWallLayerMask = 1 << LayerMask.NameToLayer ("WorldCollider") | 1 << LayerMask.NameToLayer ("LowWallCollider");
		}
		if (gunNub == null) {
			gunNub = transform;
		}
	}

	/// <summary>Hunts the new target, unless he is of the agent's own faction and factions count.</summary>
	public void setHunting(GameObject newTarget){
		if (!ignoreFactions && enforcerPathing && enforcerPathing.faction) {
			FactionDetails targetFaction = newTarget.GetComponent<FactionDetails> ();
			if (targetFaction && targetFaction.faction == enforcerPathing.faction.faction) {
				return;
			}
		}
		target = newTarget;
		isHunting = true;
		isSearching = false;
		targetIsIncognito = false;
		if (!enemies.Contains (newTarget)) {
			enemies.Add (newTarget);
		}
	}

	/// <summary>
	/// Stops hunting oldTarget (a call about another target does nothing). Agents told to search
	/// forever go on searching; clearTarget forgets the target, resetAim hands the aim back to cover.
	/// </summary>
	public void setNoLongerHunting(GameObject oldTarget, bool resetAim, bool clearTarget){
		if (oldTarget != null && target != null && oldTarget != target) {
			return;
		}
		isHunting = false;
		isSearching = shouldStaySearchingForever;
		targetIsIncognito = false;
		if (resetAim) {
			aimingOverride = false;
		}
		if (clearTarget) {
			enemies.Remove (target);
			target = null;
		}
	}

	public bool canSeeTarget(){
		if (target == null) {
			return false;
		}
		Vector3 toTarget = target.transform.position - transform.position;
		return Vector3.Angle (transform.forward, toTarget) < angleOfVision / 2f
			&& StaticMethods.calculateVisibilityFromTransformToAnother (transform, target.transform, worldColliderAndLowWallLayerMask, false);
	}

	public virtual void Update(){
		if (isDisabled || !isHunting || target == null || GamePauseController.paused || (enforcerPathing && enforcerPathing.isRagdolling)) {
			return;
		}
		if (Time.time - lastFireTime >= fireInterval && (target.transform.position - transform.position).magnitude <= maxFireDistance && canSeeTarget ()) {
			lastFireTime = Time.time;
			fire ();
		}
	}

	/// <summary>A bullet of the selected weapon from the pool, aimed at the target's chest with the agent's inaccuracy.</summary>
	void fire(){
		if (inventory == null || inventory.selectedWeapon == null || ProjectilesInSceneController.controller == null) {
			return;
		}
		Weapon weapon = inventory.selectedWeapon;
		Vector3 aim = target.transform.position + Vector3.up - gunNub.position;
		aim += Random.insideUnitSphere * accuracyOffset;
		if (enforcerPathing && enforcerPathing.anim) {
			enforcerPathing.anim.setFireTrigger ();
		}
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition (weapon, gunNub.position);
		bullet.bulletBody.AddForce (StaticMethods.getFixedRateModifier () * aim.normalized * weapon.weaponPower);
		NetworkIdentity owner = GetComponentInParent<NetworkIdentity> ();
		bullet.setOwnerNetworkViewId (owner != null ? owner.netId : NetworkInstanceId.Invalid);
		bullet.startCountDownToKill ();
		bullet.bulletTrigger.impactForceModifier = weapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired (false);
	}
}
