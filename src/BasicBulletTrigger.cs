/*
 * Decides what happens when a bullet hits something. Hits arrive from a physics collision, from a
 * trigger entry, or from the child extra-radius trigger. They go to the reaction component on a
 * struck "Armature" object; otherwise the bullet is handled as a turret hit, a shield bounce or a
 * plain ricochet. When a bullet is fired, colliders at its spawn point are ignored for a moment.
 * Only non-networked bullets are destroyed here, through ProjectileDetails, and only after a
 * lethal hit.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class BasicBulletTrigger : MonoBehaviour {

	/// <summary>
	/// Set only by OnTriggerEnter, to the last "Armature" object the bullet entered.
	/// </summary>
	[HideInInspector]
	public GameObject collisionObject;
	public GameObject richochetObject;
	/// <summary>
	/// Passed unchanged to every hitByBullet call as the impact force scale.
	/// </summary>
	public float impactForceModifier;
	/// <summary>
	/// Hidden when the bullet bounces off a shield.
	/// </summary>
	public GameObject extraHitObj;

	private Rigidbody body;
	/// <summary>
	/// Relative velocity of the last shield hit, the basis of the reflected velocity.
	/// </summary>
	private Vector3 originalVector;
	private ProjectileDetails thisProj;
	private LayerMask initialIgnoreLayers;

	void Awake(){
		thisProj = GetComponent<ProjectileDetails>();
		body = GetComponent<Rigidbody>();
		// Used only for the spawn-point overlap check in bulletFired, so actor layers are never
		// ignored.
		initialIgnoreLayers = 1 << LayerMask.NameToLayer("WorldCollider") | 1 << LayerMask.NameToLayer("LowWallCollider") | 1 << LayerMask.NameToLayer("CursorIgnoreWorldCollider");
	}

	//Overlap functions
	public void bulletFired (bool enableExtraHitObj){
		// Turns on the wider box trigger of the extra-radius child, which reports hits through
		// evalCollisionWithObject.
		if (enableExtraHitObj) {
			thisProj.extraRadius.thisCol.enabled = true;
		}
		// A bullet spawned inside a wall would hit it at once, so every world collider within 0.2
		// units stops colliding with it for 0.2 seconds. Each one gets its own restoring
		// coroutine.
		Collider[] colliders = Physics.OverlapSphere(this.transform.position, 0.2f, initialIgnoreLayers);
		foreach (Collider col in colliders) {
			Physics.IgnoreCollision (thisProj.bulletCollider, col, true);
			StartCoroutine(undoIgnoreCollision(col, thisProj.bulletCollider));
		}
	}

	/// <summary>
	/// Turns back on the single collider pair that bulletFired turned off.
	/// </summary>
	IEnumerator undoIgnoreCollision(Collider other, Collider thisCol){
		yield return new WaitForSeconds(0.2f);
		Physics.IgnoreCollision (other, thisCol, false);
	}

	//This typically should never happen
	public virtual void OnCollisionEnter(Collision collision){
		// Only the first contact is used; the relative velocity is kept for the shield bounce.
		evalCollisionWithObject(collision.contacts[0].otherCollider.gameObject, false, collision.relativeVelocity);
	}

	/// <summary>
	/// fromExtraTrigger is true when ExtraRadiusTrigger makes the call, and relVelocity is then
	/// zero.
	/// </summary>
	public void evalCollisionWithObject(GameObject collisionObject, bool fromExtraTrigger, Vector3 relVelocity){
		bool killBulletObject = true;
		// In this branch the bullet survives unless an enforcer, player, nemesis or mini-tank hit
		// sets killBulletObject back to true. An ordinary agent hit leaves it alive.
		if(collisionObject.name == "Armature"){	
			//There might be a better way that figuring out each class but there currently is no inheritance
			//relationship between player and agents that I can trigger off of
			killBulletObject = false;
			// didHit stops the chain at the first matching component, so a single reaction runs
			// per call, tested in this fixed order.
			bool didHit = false;
			AgentReactions agentReaction = collisionObject.GetComponent<AgentReactions>();
			if(agentReaction){
				agentReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, fromExtraTrigger);
				didHit = true;
			}
			if(!didHit){
				AgentEnforcerReactions enforcerReaction = collisionObject.GetComponent<AgentEnforcerReactions>();
				if(enforcerReaction){
					killBulletObject = true;
					enforcerReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, fromExtraTrigger);
					didHit = true;
				}
			}
			if(!didHit){
				PlayerReactions playerReaction = collisionObject.GetComponent<PlayerReactions>();
				if(playerReaction){
					// The player is hit only on their local instance, only while not ragdolled,
					// and never from the extra-radius trigger.
					if(!fromExtraTrigger && !playerReaction.ragdollSet && playerReaction.sync.isLocal()){
						killBulletObject = true;
						playerReaction.sync.SetPlayerGotKillWithId(thisProj.ownerNetworkViewID);
						playerReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, thisProj.weaponType, thisProj.weaponSubId, fromExtraTrigger);
						didHit = true;
					}
				}
			}
			if(!didHit){
				NemesisReactions nemesisReaction = collisionObject.GetComponent<NemesisReactions>();
				if(nemesisReaction){
					killBulletObject = true;
					nemesisReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, fromExtraTrigger);
					didHit = true;
				}
			}
			if(!didHit){
				MiniTankDamage miniTank = collisionObject.GetComponent<MiniTankDamage>();
				if(miniTank){
					killBulletObject = true;
					// The angle is measured from the tank's rear. For a tank facing +z: a bullet
					// in front gives 0, one on its right 90 and one behind 180. One on its left
					// gives 90 first, and the positive up-component of the cross product turns it
					// into 270.
					Vector3 vectorToTank = miniTank.transform.position - this.transform.position;
					float angle = Vector3.Angle(-1 * miniTank.transform.forward, vectorToTank);
					Vector3 cross2 = Vector3.Cross(miniTank.transform.forward, vectorToTank);
					float dot2 = Vector3.Dot(cross2, Vector3.up);
					if(dot2 > 0){
						angle = 360 - angle;
					}
					miniTank.hitFromAngle(angle, false);
					didHit = true;
					ProjectilesInSceneController.controller.ricochetAtPosition(this.transform.position);
				}
			}
		}else{
			// Anything that is not an "Armature" counts as world geometry: turrets take a hit and
			// a ricochet plays.
			TurretAgent turret = collisionObject.GetComponent<TurretAgent>();
			if(turret){
				turret.hitByBullet();
				ProjectilesInSceneController.controller.ricochetAtPosition(this.transform.position);
			}
			// A shield reflects the bullet only on a direct hit, not on an extra-trigger overlap.
			if(!fromExtraTrigger && collisionObject.tag == "Shield"){
				if(extraHitObj != null){
					extraHitObj.SetActive(false);
				}
				GameObject ownerObject = ClientScene.FindLocalObject(thisProj.ownerNetworkViewID);
				if(ownerObject != null){
					Transform ownerTransform = ownerObject.transform.FindChild("Armature");
					if(ownerTransform != null){
						Collider ownerCollider = ownerTransform.GetComponent<Collider>();
						if(ownerCollider != null){
							// Collision between the shooter's "Armature" and this bullet is turned
							// back on, so the reflected bullet can strike its shooter.
							Physics.IgnoreCollision(ownerCollider, this.GetComponent<Collider>(), false);	
						}
					}
				}

				originalVector = relVelocity;
				killBulletObject = false;
				// Reflecting the negated relative velocity about the shield's up axis mirrors the
				// shot. Against a still shield, a bullet moving (0,0,10) at a shield whose up is
				// (0,0,1) comes back at (0,0,-10).
				Vector3 reflectionVector = Vector3.Reflect(-1 * originalVector, -1 * collisionObject.transform.up);
				body.velocity = reflectionVector;
			}
			ProjectilesInSceneController.controller.ricochetAtPosition(this.transform.position);
		}
		// Networked bullets are never killed here, whatever they hit.
		if(killBulletObject && !thisProj.isNetworked){
			thisProj.killBullet(true);
		}
	}

	//This is the default trigger for bullets, occurs when the ProjectileDetail body hits a player/agent collider
	public virtual void OnTriggerEnter(Collider trigger){
		// Follows the same order as the Armature branch of evalCollisionWithObject, without the
		// mini-tank and without destroying the bullet. It also skips a player whose parent's netId
		// matches the bullet's owner.
		if(trigger.gameObject.name == "Armature"){
			collisionObject = trigger.gameObject;
			bool didHit = false;
			AgentReactions agentReaction = collisionObject.GetComponent<AgentReactions>();
			if(agentReaction){
				agentReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, false);
				didHit = true;
			}
			if(!didHit){
				AgentEnforcerReactions enforcerReaction = collisionObject.GetComponent<AgentEnforcerReactions>();
				if(enforcerReaction){
					enforcerReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, false);
					didHit = true;
				}
			}
			if(!didHit){
				PlayerReactions playerReaction = collisionObject.GetComponent<PlayerReactions>();
				if(playerReaction){
					// The owner test keeps a shooter from hitting themself when the bullet leaves
					// their own collider.
					if(!playerReaction.ragdollSet && playerReaction.sync.isLocal() && thisProj.ownerNetworkViewID != playerReaction.transform.parent.GetComponent<NetworkIdentity>().netId){
						playerReaction.sync.SetPlayerGotKillWithId(thisProj.ownerNetworkViewID);
						playerReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, thisProj.weaponType, thisProj.weaponSubId, false);
						didHit = true;
					}
				}
			}
			if(!didHit){
				NemesisReactions nemesisReaction = collisionObject.GetComponent<NemesisReactions>();
				if(nemesisReaction){
					nemesisReaction.hitByBullet(this.transform.position, body.velocity, impactForceModifier, thisProj.ownerNetworkViewID, false);
					didHit = true;
				}
			}
		}
	}
}
