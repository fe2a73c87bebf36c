/*
 * Each frame Update reads the shared TankBehaviour state. A dead tank reports to its clear
 * objective once, and does so on every copy, because that check comes before the pause and
 * TankSync locality checks. Only the unpaused local copy looks for the player and fires.
 * setAggroOnTarget stores targetTransform, which TankMovement tracks and aimFrom aims at. Firing
 * itself goes through TankSync's SetGunFired and SetCannonFired, while fireGun and fireCannon
 * spawn the projectiles.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The spider tank's (max logic's) guns, on its SpiderTank_Strut. A player who comes within
/// aggroRange in its sight wakes it: it starts, follows him and fires its machine gun and, more
/// slowly, its cannon, each shot through TankSync. When it is destroyed it reports itself to the
/// clear objective that counts it.
/// </summary>
public class TankBallistics : MonoBehaviour {

	public WeaponType gunWeaponType = WeaponType.rifle;
	public float gunWeaponSubId;
	public WeaponType cannonWeaponType = WeaponType.special;
	public float cannonWeaponSubId;
	public Transform gunNub;
	public Transform cannonNub;
	public Animator mainGunAnimator;
	public float aggroRange = 30f;
	public float gunInterval = 0.3f;
	public float cannonInterval = 4f;
	public LayerMask worldColliderAndLowWallLayerMask;

	[HideInInspector] public ClearObjective clearObjectiveObject;
	[HideInInspector] public Transform targetTransform;

	private TankBehaviour behaviour;
	private TankMovement movement;
	private TankSync sync;
	private Weapon gunWeapon;
	private Weapon cannonWeapon;
	/// <summary>
	/// Starting far in the past makes both weapons ready on the first engaging frame: at Time.time
	/// 5, 5 - (-100) = 105 is past any interval.
	/// </summary>
	private float lastGunTime = -100f;
	private float lastCannonTime = -100f;
	/// <summary>
	/// Update keeps running once the tank is dead, so this flag keeps the clear objective from
	/// being told more than once.
	/// </summary>
	private bool reportedDead;

	void Awake(){
		behaviour = GetComponent<TankBehaviour> ();
		movement = GetComponent<TankMovement> ();
		sync = GetComponentInParent<TankSync> ();
		if (gunNub == null) {
			gunNub = transform;
		}
		if (cannonNub == null) {
			cannonNub = transform;
		}
		// An empty inspector mask falls back to these two layers, which block the line-of-sight
		// test below.
		if (worldColliderAndLowWallLayerMask == 0) {
			worldColliderAndLowWallLayerMask = 1 << LayerMask.NameToLayer ("WorldCollider") | 1 << LayerMask.NameToLayer ("LowWallCollider");
		}
		gunWeapon = WeaponRegistry.staticlyGetWeaponWithTypeAndId (gunWeaponType, gunWeaponSubId);
		cannonWeapon = WeaponRegistry.staticlyGetWeaponWithTypeAndId (cannonWeaponType, cannonWeaponSubId);
	}

	/// <summary>
	/// A dead tank ignores aggro.
	/// </summary>
	public void setAggroOnTarget(GameObject target){
		if (behaviour.currentBehaviour == TankBehaviourState.dead) {
			return;
		}
		targetTransform = target.transform;
		behaviour.currentBehaviour = TankBehaviourState.engaging;
		movement.setTracking (targetTransform);
	}

	void Update(){
		if (behaviour.currentBehaviour == TankBehaviourState.dead) {
			if (!reportedDead) {
				reportedDead = true;
				if (clearObjectiveObject) {
					clearObjectiveObject.setmaxLogicAsCleared (transform.parent.gameObject);
				}
			}
			return;
		}
		if (GamePauseController.paused || (sync != null && !sync.isLocal ())) {
			return;
		}
		// Aggro needs both range and sight, e.g. a visible player 25 units away with aggroRange
		// 30. The early return means firing starts on a later frame.
		if (targetTransform == null) {
			if (PlayerMovement.current != null && (PlayerMovement.current.transform.position - transform.position).magnitude <= aggroRange
				&& StaticMethods.calculateVisibilityFromTransformToAnother (transform, PlayerMovement.current.transform, worldColliderAndLowWallLayerMask, false)) {
				setAggroOnTarget (PlayerMovement.current.gameObject);
			}
			return;
		}
		if (behaviour.currentBehaviour != TankBehaviourState.engaging || sync == null) {
			return;
		}
		// The two timers run independently and are checked once per frame, so with the defaults
		// roughly 13 gun shots fall in each 4-second cannon interval.
		if (Time.time - lastGunTime >= gunInterval) {
			lastGunTime = Time.time;
			sync.SetGunFired ();
		}
		if (Time.time - lastCannonTime >= cannonInterval) {
			lastCannonTime = Time.time;
			sync.SetCannonFired ();
		}
	}

	Vector3 aimFrom(Transform nub){
		// Aims one unit above the target's position, e.g. nub (0,1,0) and target (0,0,10) give
		// (0,0,1). With no target the nub's forward is used.
		return targetTransform == null ? nub.forward : (targetTransform.position + Vector3.up - nub.position).normalized;
	}

	/// <summary>A pooled bullet of the machine gun toward the target; ownerId is the tank's sync netId.</summary>
	public void fireGun(NetworkInstanceId ownerId){
		// The muzzle animation plays even when no bullet can be spawned.
		setMainGunAnimFired ();
		if (gunWeapon == null || ProjectilesInSceneController.controller == null) {
			return;
		}
		ProjectileDetails bullet = ProjectilesInSceneController.controller.bulletForWeaponAtPosition (gunWeapon, gunNub.position);
		bullet.bulletBody.AddForce (StaticMethods.getFixedRateModifier () * aimFrom (gunNub) * gunWeapon.weaponPower);
		bullet.setOwnerNetworkViewId (ownerId);
		bullet.startCountDownToKill ();
		bullet.bulletTrigger.impactForceModifier = gunWeapon.projectile.impactForce;
		bullet.bulletTrigger.bulletFired (false);
	}

	/// <summary>A cannon shell (the cannon weapon's projectile) toward the target.</summary>
	public void fireCannon(NetworkInstanceId ownerId){
		if (cannonWeapon == null || cannonWeapon.projectile.projectilePrefab == null) {
			return;
		}
		// The shell is a fresh instance facing the aim direction, unlike the pooled gun bullets.
		GameObject shell = Instantiate (cannonWeapon.projectile.projectilePrefab, cannonNub.position, Quaternion.LookRotation (aimFrom (cannonNub), Vector3.up)) as GameObject;
		ProjectileDetails details = shell.GetComponent<ProjectileDetails> ();
		if (details) {
			details.setOwnerNetworkViewId (ownerId);
			details.weaponType = cannonWeapon.weaponClass;
			details.weaponSubId = cannonWeapon.weaponSubId;
		}
		Rigidbody body = shell.GetComponent<Rigidbody> ();
		if (body) {
			body.AddForce (StaticMethods.getFixedRateModifier () * aimFrom (cannonNub) * cannonWeapon.weaponPower);
		}
	}

	public void setMainGunAnimFired(){
		if (mainGunAnimator) {
			mainGunAnimator.SetTrigger ("fire");
		}
	}
}
