/*
 * A networked rocket. On its first collision, an instance that has authority, is the server or is
 * not networked sends a command to the server, and the server passes the explosion to every
 * client. Each client then applies falloff damage to targets within 7 units that are in line of
 * sight. Players are handled only on their local instance; enforcers, nemeses and tanks only where
 * their NetworkIdentity is the server's. Nearby agents then panic, bodyguards react to the
 * shooter, and the rocket is destroyed a second later. While the rocket flies, FixedUpdate can
 * push it along a spiral.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class RocketLifeCycle : NetworkBehaviour {

	public Transform explosionAnimation;
	/// <summary>
	/// Panic radius used when ApplicationModel.gameType is 0; multiplayerPanicRadius is used
	/// otherwise.
	/// </summary>
	public float panicRadius;
	public float multiplayerPanicRadius;

	//Spiral
	public bool shouldSpiral;
	public float spiralAmount;
	/// <summary>
	/// The number of idle physics frames between spiral pushes.
	/// </summary>
	public int spiralFrameDelay;
	private int currentSpiralFrame;
	
	/// <summary>
	/// Line-of-sight blockers for the blast; water is included.
	/// </summary>
	LayerMask worldLayerMask;
	/// <summary>
	/// Layers searched for agents and bodyguards to panic.
	/// </summary>
	LayerMask reactionLayerMask;
	LayerMask explodeLayerMask;

	[HideInInspector]
	public Weapon thisWeapon;
	
	Rigidbody body;
	int theta;
	/// <summary>
	/// Makes sure one explode command is sent per rocket, even after repeated collisions.
	/// </summary>
	bool explodeSent;

	void Awake(){
		body = GetComponent<Rigidbody>();
		Collider col = GetComponent<Collider>();

		// Like bulletFired: world colliders touching the spawn point are ignored for 0.2 seconds
		// so the rocket can leave a wall it spawned inside.
		Collider[] colliders = Physics.OverlapSphere(this.transform.position, 0.2f, 1 << LayerMask.NameToLayer("WorldCollider") | 1 << LayerMask.NameToLayer("LowWallCollider") | 1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider"));
		foreach (Collider other in colliders) {
			Physics.IgnoreCollision (col, other, true);
			StartCoroutine(undoIgnoreCollision(other, col));
		}
		worldLayerMask = 1 << LayerMask.NameToLayer("WorldCollider") | 1 << LayerMask.NameToLayer("LowWallCollider") | 1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider") | 1 << LayerMask.NameToLayer("Water");
		reactionLayerMask = 1 << LayerMask.NameToLayer("BodyGuard") | 1 << LayerMask.NameToLayer("Agents");
		explodeLayerMask = 1 << LayerMask.NameToLayer("Agents") | 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("PanicAgent") | 1 << LayerMask.NameToLayer("BodyGuard") | 1 << LayerMask.NameToLayer("TargetAgent");
		// The first spiral push waits the full delay.
		currentSpiralFrame = spiralFrameDelay;
	}

	[Command]
	void CmdExplodeRocketAtPositionAndThenDestroy(Vector3 explodePos, NetworkInstanceId ownerId){
		// Runs on the server and only passes the call to all clients.
		RpcExplodeRocketAtPositionAndThenDestroy(explodePos, ownerId);
	}

	[ClientRpc]
	void RpcExplodeRocketAtPositionAndThenDestroy(Vector3 explodePos, NetworkInstanceId ownerId){
		// Every client moves the rocket to the reported impact point so that all clients work out
		// the blast from the same spot.
		transform.position = explodePos;
		float radius = 7f;
		Collider[] colliders = Physics.OverlapSphere(this.transform.position, radius, explodeLayerMask);
		foreach (Collider col in colliders) {
			Vector3 rayOrigin = this.transform.position;
			// Aims 1.1 units above the target's origin.
			Vector3 rayTarget = col.transform.position + new Vector3(0, 1.1f, 0);
			Vector3 rayVector = rayTarget - rayOrigin;
			Vector3 rayVectorNorm = rayVector;
			rayVectorNorm.Normalize();
			//Shoot a raycast to see if we hit something and therefore would be out of range of the grenade's damage
			RaycastHit hit;
			// The ray starts 0.2 units back so it does not begin inside the surface that was hit.
			// Any world hit along the way blocks all effects on this target.
			if(!Physics.Raycast(rayOrigin - 0.2f * rayVectorNorm, rayVector, out hit, rayVector.magnitude, worldLayerMask)){
				PlayerReactions pReaction = col.GetComponent<PlayerReactions> ();
				if(pReaction){
					if(pReaction.sync.isLocal()){
						pReaction.sync.SetPlayerGotNetworkWeaponKillWithId(ownerId);
						Vector3 distanceVector = pReaction.transform.position - this.transform.position;
						float distance = distanceVector.magnitude;
						// The force is the offset scaled by (1 - d/7), then multiplied by 10. At d
						// = 3.5 that gives 0.5 × 3.5 × 10 = 17.5. The force is zero both at the
						// center and at the edge.
						Vector3 grenadeForce = (1f - distance / radius) * (pReaction.transform.position - this.transform.position);
						pReaction.hitByGrenade(grenadeForce * 10f, ownerId, 0);
					}
				}else{
					AgentReactions aReaction = col.GetComponent<AgentReactions> ();
					if(aReaction){
						Vector3 distanceVector = aReaction.transform.position - this.transform.position;
						float distance = distanceVector.magnitude;
						Vector3 grenadeForce = (1f - distance / radius) * (aReaction.transform.position - this.transform.position);
						aReaction.hitByGrenade(grenadeForce * 10f, ownerId);
					}else{
						AgentEnforcerReactions eReaction = col.GetComponent<AgentEnforcerReactions>();
						if(eReaction){
							// The enforcer is damaged only where its parent's NetworkIdentity
							// reports isServer, so the hit is applied once.
							if(eReaction.transform.parent.GetComponent<NetworkIdentity>().isServer){
								Vector3 distanceVector = eReaction.transform.position - this.transform.position;
								float distance = distanceVector.magnitude;
								Vector3 grenadeForce = (1f - distance / radius) * (eReaction.transform.position - this.transform.position);
								eReaction.hitByGrenade(grenadeForce * 10f, ownerId);
							}
						}else{
							NemesisReactions nReaction = col.GetComponent<NemesisReactions>();
							if(nReaction){
								if(nReaction.transform.parent.GetComponent<NetworkIdentity>().isServer){

									float distance = (nReaction.transform.position - this.transform.position).magnitude;
									Vector3 grenadeForce = (1f - distance / radius) * (nReaction.transform.position - this.transform.position);
									nReaction.hitByGrenade(grenadeForce * 10f, ownerId);
								}
							}else{
								TankDamage damage = col.GetComponent<TankDamage>();
								if(damage){
									if(damage.transform.parent.GetComponent<NetworkIdentity>().isServer){
										Vector3 vectorToTank = damage.transform.position - this.transform.position;
										// Uses the same angle as bullet hits on mini-tanks: 0 at
										// the front, 90 on the right, 180 at the rear, 270 on the
										// left.
										float angle = Vector3.Angle(-1 * damage.transform.forward, vectorToTank);
										Vector3 cross2 = Vector3.Cross(damage.transform.forward, vectorToTank);
										float dot2 = Vector3.Dot(cross2, Vector3.up);
										if(dot2 > 0){
											angle = 360 - angle;
										}
										damage.hitFromAngle(angle);
									}
								}else{
									MiniTankDamage mDamage = col.GetComponent<MiniTankDamage>();
									if(mDamage){
										Vector3 vectorToTank = mDamage.transform.position - this.transform.position;
										float angle = Vector3.Angle(-1 * mDamage.transform.forward, vectorToTank);
										Vector3 cross2 = Vector3.Cross(mDamage.transform.forward, vectorToTank);
										float dot2 = Vector3.Dot(cross2, Vector3.up);
										if(dot2 > 0){
											angle = 360 - angle;
										}
										mDamage.hitFromAngle(angle, true);
									}else{
										TurretAgent tAgent = col.GetComponent<TurretAgent>();
										if(tAgent){
											// The turret has no server check, so every client
											// calls loseLife.
											tAgent.loseLife();
										}
									}
								}
							}
						}
					}
				}
			}
		}
		Collider[] panicColliders;
		// Panic ignores line of sight and reaches all agents and bodyguards in the radius.
		if (ApplicationModel.gameType == 0) {
			panicColliders = Physics.OverlapSphere(this.transform.position, panicRadius, reactionLayerMask);
		} else {
			panicColliders = Physics.OverlapSphere(this.transform.position, multiplayerPanicRadius, reactionLayerMask);
		}
		foreach (Collider panicCollider in panicColliders) {
			AgentPathing aPath = panicCollider.GetComponent<AgentPathing> ();
			if (aPath) {
				aPath.setBeginToPanic (this.transform.position);
			}
			BodyGuardPathing bPath = panicCollider.GetComponent<BodyGuardPathing> ();
			// A bodyguard reacts only if its aggro is enabled, it is on the server copy and it is
			// not ragdolling.
			if (bPath && !bPath.aggroDisabled && bPath.transform.parent.GetComponent<NetworkIdentity> ().isServer && !bPath.getIsRagdolling ()) {
				GameObject ownerObject = ClientScene.FindLocalObject (GetComponent<ProjectileDetails> ().ownerNetworkViewID);
				if (ownerObject != null) {
					Transform ownerTransform = ownerObject.transform.FindChild ("Armature");
					if (ownerTransform) {
						GameObject ownerObj = ownerTransform.gameObject;
						// A bodyguard that can see the shooter guards against them. Otherwise, if
						// it has no threat yet, it sends every agent to search at the shooter's
						// position.
						if (StaticMethods.calculateVisibilityFromTransformToAnother (bPath.transform, ownerObj.transform, worldLayerMask)) {
							bPath.protectFromDanger (ownerObj, false);
						} else {
							//It still provides an inside threat
							if(!bPath.threatDetected){
								bPath.targetsPathing.setAllAgentsToSearch (ownerObj.transform.position);
							}
						}
					}
				}
			}
		}
		// The rocket stops and its collider turns off right away, so no further collision can fire
		// while the explosion effect plays.
		GetComponent<Collider>().enabled = false;
		this.GetComponent<Rigidbody> ().velocity = Vector3.zero;
		Instantiate (explosionAnimation, this.transform.position, this.transform.rotation);
		StartCoroutine (waitToDestroy ());
	}

	IEnumerator undoIgnoreCollision(Collider other, Collider thisCol){
		yield return new WaitForSeconds(0.2f);
		Physics.IgnoreCollision (other, thisCol, false);
	}
	
	void OnCollisionEnter(Collision collision){
		// The explodeSent flag is set before the command goes out, so later contacts do nothing.
		if(!explodeSent && (hasAuthority || isLocalPlayer || !GetComponent<ProjectileDetails>().isNetworked || isServer)){
			explodeSent = true;
			CmdExplodeRocketAtPositionAndThenDestroy( transform.position, GetComponent<ProjectileDetails>().ownerNetworkViewID);
		}
		ProjectileDetails prod = GetComponent<ProjectileDetails> ();
		// thisWeapon is looked up again on every collision, whether or not an explosion was sent.
		thisWeapon = WeaponRegistry.registry.getWeaponWithTypeAndId (prod.weaponType, prod.weaponSubId);
	}

	IEnumerator waitToDestroy(){
		yield return new WaitForSeconds(1f);
		ParticleSystem trail = GetComponent<ParticleSystem>() as ParticleSystem;
		// Trail, collider and renderer are switched off one second after the explosion, just
		// before the object is destroyed.
		trail.enableEmission = false;
		Collider rocketCollider = GetComponent<Collider>() as Collider;
		rocketCollider.enabled = false;
		MeshRenderer rocketrenderer = GetComponent<MeshRenderer>() as MeshRenderer;
		rocketrenderer.enabled = false;
		Destroy(gameObject);
	}

	void FixedUpdate(){
		// The counter counts down from spiralFrameDelay and pushes on the frame it reaches 0. With
		// a delay of 2, a push comes every 3rd physics frame.
		if (shouldSpiral && currentSpiralFrame <= 0) {
			currentSpiralFrame = spiralFrameDelay;
			theta+=1;
			// theta grows by one radian per push, so the push turns about 57 degrees each time in
			// the rocket's up-right plane. Since sin² + cos² = 1, its length is always
			// spiralAmount.
			Vector3 distance = spiralAmount * Mathf.Sin(theta) * transform.up + spiralAmount * Mathf.Cos(theta) * transform.right;
			body.AddForce(StaticMethods.getFixedRateModifier() * distance, ForceMode.VelocityChange);
		}else{
			currentSpiralFrame -= 1;
		}
	}
}
