/*
 * Runs a mini tank's combat: choosing a target, switching between chill, tracking, engaging and
 * dead, deciding each frame whether to shoot, firing pooled bullets and settling back onto the
 * NavMesh after a fall. This component sits on a child object, and the NavMeshAgent, Rigidbody and
 * MiniTankSync live on its parent. Update checks line of sight and readiness, then hands the shot
 * to MiniTankSync, which either calls back into fireGun or has the server spawn a networked
 * projectile. setAggroOnTarget, setTarget, setTracking, setEngaging and setChill do nothing while
 * behaviourLock is set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class MiniTankBallistics : MonoBehaviour {
	public TargetPathing leaderTargetPathing;	

	private WeaponAimLerp gunVert;
	private Transform gunNub, visionNub;

	[HideInInspector]
	public Transform targetTransform;

	[HideInInspector]
	public GameObject initialTarget;

	
	public bool gunCanFire;
	public bool behaviourLock = false;
	
	private MiniTankMovement movement;
	private MiniTankBehaviour behaviour;
	private MiniTankSync sync;
	private TankEmotionController emotions;
	private MiniTankAnimationController anim;
	private TankAudio tankAudio;
	
	private Animator mainGunAnimator;
	private UnityEngine.NavMeshAgent agent;
	private UnityEngine.CapsuleCollider thisCollider;
	private Rigidbody body;
	
	/// <summary>
	/// Seconds between shots: after each shot, gunCanFire stays false this long.
	/// </summary>
	public float machineGunFireRate;
	public WeaponType machineGunWeaponType;
	public float machineGunWeaponSubId;
	public Weapon machineGunWeapon;

	public UnityEngine.Events.UnityAction destroyedAction;

	[HideInInspector]
	public ClearObjective clearObjectiveObject;
	
	private LayerMask worldColliderAndLowWallLayerMask;

	private void Awake() {
		movement = GetComponent<MiniTankMovement>();
		behaviour = GetComponent<MiniTankBehaviour>();
		sync = transform.parent.GetComponent<MiniTankSync>();
		
		emotions = GetComponent<TankEmotionController>();
		
		agent = transform.parent.GetComponent<UnityEngine.NavMeshAgent>();
		thisCollider = GetComponent<UnityEngine.CapsuleCollider>();
		anim = GetComponent<MiniTankAnimationController>();

		
		body = transform.parent.GetComponent<Rigidbody>();

		tankAudio = GetComponent<TankAudio>();
		
		mainGunAnimator = transform.FindChild("LogicMini_Eye/LogicMini_Gun_Shell").GetComponent<Animator>();
		gunVert = transform.FindChild("LogicMini_Eye/LogicMini_Gun_Shell").GetComponent<WeaponAimLerp>();	
		
		gunNub = transform.FindChild("LogicMini_Eye/LogicMini_Gun_Shell/LogicMini_GunBarrel/firingNub");
		visionNub = transform.FindChild("LogicMini_Eye/LogicMini_Gun_Shell");

		// Three layers are ORed into one mask, so only colliders on these layers block Update's
		// line-of-sight ray.
		worldColliderAndLowWallLayerMask = 1<<LayerMask.NameToLayer("WorldCollider") | 1<<LayerMask.NameToLayer("LowWallCollider") | 1<<LayerMask.NameToLayer("CursorIgnoreWorldCollider");
		
		machineGunWeapon = WeaponRegistry.staticlyGetWeaponWithTypeAndId(machineGunWeaponType, machineGunWeaponSubId);
		gunCanFire = true;
	}
	
	
	// Use this for initialization
	private void Start () {	
		if (leaderTargetPathing) {
			leaderTargetPathing.addLogicMini(gameObject);
		}
	}
	
	/// <summary>
	/// Aggro starts only when the tank isn't already engaging (unless forceNewTarget is set) and
	/// isn't dead. It points the gun and movement at the target, starts the audio, switches to
	/// engaging, then registers the aggro with the target's side.
	/// </summary>
	public void setAggroOnTarget(GameObject target, bool forceNewTarget) {
		if(!behaviourLock){
			if (behaviour.currentBehaviour != TankBehaviourState.engaging || forceNewTarget) {
				if (behaviour.currentBehaviour != TankBehaviourState.dead) {			
					setTarget(target);
					movement.setTracking(target.transform);
					
					tankAudio.startTank();
					
					setEngaging();
					
					if (target.GetComponent<BodyGuardPathing>()) {
						BodyGuardPathing ptl = target.GetComponent<BodyGuardPathing>();
						// The tank is added through tryAddEnemyToAllies only when the bodyguard
						// has a pathing group.
						if (ptl.targetsPathing) {
							ptl.targetsPathing.tryAddEnemyToAllies(gameObject);
						}
					} else if (target.GetComponent<PlayerMovement>()) {
						PlayerAggroManager.manager.setLogicMiniAggroOnPlayer(behaviour);
					}
				}
			}
		}
	}

	public void setTarget(GameObject targ) {
		if(!behaviourLock){
			targetTransform = targ.transform;
			gunVert.setTargetTransform(targ.transform);
		}
		
	}

	public void setTracking(){
		if(!behaviourLock){
			behaviour.setBehaviour (TankBehaviourState.tracking);
			gunVert.shouldTrack = true;
			movement.setTracking(targetTransform);
		}
		
	}

	public void setEngaging() {
		if(!behaviourLock){
			behaviour.setBehaviour(TankBehaviourState.engaging);
			
			gunVert.shouldTrack = true;
			
			emotions.setAggro();
		}
		
	}
	
	public void setChill() {
		if(!behaviourLock){
			gunVert.shouldTrack = false;
			
			behaviour.setBehaviour(TankBehaviourState.chill);
			
			emotions.setChill();
			
			tankAudio.shutDown();
		}
		
	}
	
	public void setDead(){
		behaviour.setBehaviour(TankBehaviourState.dead);
		
		gunVert.shouldTrack = false;
		
		// The agent and collider are switched off, so the dead tank no longer moves on the NavMesh
		// or collides.
		agent.enabled = false;
		
		targetTransform = null;
		
		
		emotions.setDead();
		
		
		thisCollider.enabled = false;
		
		tankAudio.shutDown();
		
		// The callback is cleared after it runs, so a second setDead call doesn't invoke it again.
		if (destroyedAction != null) {
			destroyedAction();
			destroyedAction = null;
		}
		
		if (clearObjectiveObject != null) {
			clearObjectiveObject.setLogicAsCleared(transform.parent.gameObject);
		}
	}
	
	IEnumerator waitBeforeAllowingGunToFire() {
		yield return new WaitForSeconds(machineGunFireRate);
		gunCanFire = true;
	}

	public void setFalling() {
		anim.setJump();
	}



	private void Update() {
		if (GamePauseController.paused) {return;}
		if (behaviour && behaviour.currentBehaviour == TankBehaviourState.engaging && targetTransform != null) {
			Vector3 peekHeight = Vector3.zero;
		
			CapsuleCollider cc_target = targetTransform.GetComponent<CapsuleCollider>();
		
			if (cc_target) {
				// The aim point sits near the top of the target's capsule: with a height of 2 it
				// is 1.5 above the target's pivot.
				peekHeight = new Vector3(0, cc_target.height - 0.5f, 0);
			}
			
			// A target whose RootJoint child carries a Rigidbody makes the tank drop to chill and
			// stop for this frame.
			Transform rag = targetTransform.FindChild("RootJoint");
			if (rag){
				Rigidbody rb_rag = rag.GetComponent<Rigidbody>();
				if (rb_rag){
					setChill();
					return;
				}
			}
			
			Vector3 lookPos = targetTransform.position+peekHeight-visionNub.position;
			
			RaycastHit ray;
			
			// The ray runs from the gun shell to the aim point for exactly their distance, so only
			// a masked collider in between blocks the shot. The gun must also be off cooldown and
			// lined up.
			if (!Physics.Raycast(visionNub.position, lookPos, out ray, lookPos.magnitude, worldColliderAndLowWallLayerMask) && gunCanFire && gunVert.linedUp) {
				// Networkable projectiles are spawned by the server through a command; other shots
				// fire locally at once and are replayed on other clients.
				if (machineGunWeapon.projectile.networkable) {
					sync.SetNetworkWeaponFired( machineGunWeapon.weaponName, gunNub.position,  gunVert.transform.forward);
				} else {
					sync.SetGunFired();
				}
				gunCanFire = false;
				StartCoroutine ( waitBeforeAllowingGunToFire());
						
			}
		}
	}
	
	public void fireGun(NetworkInstanceId ownerId) {
		setMainGunAnimFired();
		
		ProjectileDetails bulletDeets = ProjectilesInSceneController.controller.bulletForWeaponAtPosition(machineGunWeapon, gunNub.position);
				
		// The pooled bullet is pushed along the gun's forward axis with the weapon's power, scaled
		// by the fixed-rate modifier.
		bulletDeets.bulletBody.AddForce(StaticMethods.getFixedRateModifier() * gunVert.transform.forward * machineGunWeapon.weaponPower);
		bulletDeets.setOwnerNetworkViewId(ownerId);
		bulletDeets.startCountDownToKill();
		bulletDeets.bulletTrigger.impactForceModifier = machineGunWeapon.projectile.impactForce;
		bulletDeets.bulletTrigger.bulletFired(false);

		ProjectilesInSceneController.controller.burstForWeaponAtPosition(machineGunWeapon, gunNub.position, false, Quaternion.LookRotation(gunVert.transform.forward, Vector3.up));
	}
	
	public void setMainGunAnimFired() {
		mainGunAnimator.SetTrigger("fire");
	}
	
	public void showGunFlash(Vector3 position, Vector3 direction) {
		Instantiate (machineGunWeapon.projectile.muzzleAnimation, position, transform.rotation);
		Instantiate(machineGunWeapon.projectile.muzzleLight, position, Quaternion.LookRotation(direction, Vector3.up));
	}
	
	/// <summary>
	/// MiniTankLandingScript calls this while the parent is falling; only the local copy of a
	/// living tank handles it.
	/// </summary>
	public void parentCollision(Collision collision) {
		if (sync.isLocal() && behaviour.currentBehaviour != TankBehaviourState.dead) {
			if (collision.gameObject.tag =="WorldCollider" || collision.gameObject.tag =="Platform") {
				
				// The flag is cleared before sampling, so if no NavMesh point lies within 15
				// units, later collisions are no longer forwarded here.
				transform.parent.GetComponent<MiniTankLandingScript>().isFalling = false;
				
				UnityEngine.NavMeshHit hit;
				
				if (UnityEngine.NavMesh.SamplePosition(transform.position, out hit, 15, agent.areaMask)) {
					transform.position = hit.position;
				
					anim.setLand();
					// Once the tank is snapped onto the NavMesh, the body turns kinematic and the
					// agent takes over movement again.
					body.isKinematic = true;
					agent.enabled = true;
					
					transform.localPosition = new Vector3(transform.localPosition.x, 0.8296182f, transform.localPosition.z);
	
					// Only yaw is kept, removing any pitch or roll picked up while falling.
					transform.localRotation =  Quaternion.Euler(0, transform.localEulerAngles.y, 0);

					
					// A preset initial target is engaged on landing, with the switch forced.
					if (initialTarget) {
						setAggroOnTarget(initialTarget, true);
					}
				}
			}
		}
	}
}
