/*
 * Turns hits and player sightings into a bodyguard's death or aggro. Each hit handler runs the
 * base reaction, aggroes on the remembered nearby player if the local player caused the hit,
 * credits a kill objective when this object also carries TargetPathing, and then always reports
 * the guard dead through bodyPathing. Sightings go through aggroFromPlayer, which either alerts
 * the guard or, for guards that aggro only when targeted, stores the player in playerFiringNearby.
 * A capped set of countdown coroutines later clears that field.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public class BodyGuardReactions : AgentEnforcerReactions {

	/// <summary>
	/// Seconds each countdown runs before the nearby shooter may be forgotten.
	/// </summary>
	float delayBeforeForgettingShotsNearby = 10f;

	/// <summary>
	/// Counts running countdown coroutines; playerFiringNearby is cleared only when this drops back
	/// to zero.
	/// </summary>
	private int numberOfNearbyShotCoroutines = 0;

	[HideInInspector]
	public UnityEngine.GameObject playerFiringNearby;
	[HideInInspector]
	public bool didDieDuringCountDown;

	[HideInInspector]
	public BodyGuardPathing bodyPathing;

	public bool shouldAggroOnlyWhenTargeted;


	public override void Awake ()
	{
		base.Awake ();

		bodyPathing = GetComponent<BodyGuardPathing> () as BodyGuardPathing;
	}

	/// <summary>
	/// At most three countdowns run at once and extra calls are dropped rather than restarting a
	/// timer. For example, three calls at t=0 and a fourth at t=5 still clear the player at about
	/// t=10.
	/// </summary>
	public void startCountdownToForgetNearbyShots(){
		if (numberOfNearbyShotCoroutines < 3) {
			numberOfNearbyShotCoroutines++;
			StartCoroutine(waitBeforeForgettingNearbyShots()); //pretty expensive at many bullets
		}
	}

	IEnumerator waitBeforeForgettingNearbyShots(){
		float timer = delayBeforeForgettingShotsNearby;
		// Setting didDieDuringCountDown ends every running countdown early, which lets the count
		// fall to zero and clears the stored player.
		while (timer > 0 && !didDieDuringCountDown) {
			timer -= Time.deltaTime;
			yield return null;
		}


		numberOfNearbyShotCoroutines--;
		if (numberOfNearbyShotCoroutines <= 0) {
			numberOfNearbyShotCoroutines = 0;
			playerFiringNearby = null;
		}
		
	}

	public override void hitByBullet(Vector3 collisionPoint, Vector3 bulletVelocity, float bulletForce, NetworkInstanceId bulletOwnerId, bool fromExtraTrigger){
		base.hitByBullet (collisionPoint, bulletVelocity, bulletForce, bulletOwnerId, fromExtraTrigger);

		GameObject bulletOwner = ClientScene.FindLocalObject (bulletOwnerId);
		// The hitter counts as the local player only when its "Armature" child is
		// PlayerMovement.current's transform. The countdowns are then stopped and the guard
		// aggroes on the remembered player.
		if (playerFiringNearby != null && bulletOwner.transform.FindChild ("Armature") == PlayerMovement.current.transform) {
			didDieDuringCountDown = true;
			bodyPathing.protectFromDanger (playerFiringNearby, false);
		} 

		TargetPathing tp = GetComponent<TargetPathing> ();
		if(tp){
			MissionObjective mo = tp.killObjective;
			if(mo != null && mo.parentMission != null){
				MissionActions ma = mo.parentMission;
				ma.tryToCompleteKillObjective(mo.objectiveId, KillObjectiveType.bulletKill, bulletOwnerId);
			}
		}

		// Any hit handled here kills the guard, and bodyGuardDidDie may alert other guards who can
		// see the body.
		bodyPathing.bodyGuardDidDie ();
	}

	public override void hitByGrenade(Vector3 forceVec, NetworkInstanceId grenadeOwnerId){
		base.hitByGrenade (forceVec, grenadeOwnerId);
		GameObject grenadeOwner = ClientScene.FindLocalObject (grenadeOwnerId);
		if (playerFiringNearby != null && grenadeOwner.transform.FindChild ("Armature") == PlayerMovement.current.transform) {
			didDieDuringCountDown = true;
			bodyPathing.protectFromDanger (playerFiringNearby, false);
		} 

		TargetPathing tp = GetComponent<TargetPathing> ();
		if(tp){
			MissionObjective mo = tp.killObjective;
			if(mo != null && mo.parentMission != null){
				MissionActions ma = mo.parentMission;
				ma.tryToCompleteKillObjective(mo.objectiveId, KillObjectiveType.explosionKill, grenadeOwnerId);
			}
		}
		bodyPathing.bodyGuardDidDie ();
	}

	public override void hitByMelee(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		base.hitByMelee (collisionPoint, forceVec, meleeOwnerId);
		GameObject meleeOwner = ClientScene.FindLocalObject (meleeOwnerId);
		if (playerFiringNearby != null && meleeOwner.transform.FindChild ("Armature") == PlayerMovement.current.transform) {
			didDieDuringCountDown = true;
			bodyPathing.protectFromDanger (playerFiringNearby, false);
		} 

		TargetPathing tp = GetComponent<TargetPathing> ();
		if(tp){
			MissionObjective mo = tp.killObjective;
			if(mo != null && mo.parentMission != null){
				MissionActions ma = mo.parentMission;
				ma.tryToCompleteKillObjective(mo.objectiveId, KillObjectiveType.meleeKill, meleeOwnerId);
			}
		}
		bodyPathing.bodyGuardDidDie ();
	}

	/// <summary>
	/// Bike hits are credited as melee kills.
	/// </summary>
	public override void hitByBike(Vector3 collisionPoint, Vector3 forceVec, NetworkInstanceId meleeOwnerId){
		base.hitByBike (collisionPoint, forceVec, meleeOwnerId);
		GameObject meleeOwner = ClientScene.FindLocalObject (meleeOwnerId);
		if (playerFiringNearby != null && meleeOwner.transform.FindChild ("Armature") == PlayerMovement.current.transform) {
			didDieDuringCountDown = true;
			bodyPathing.protectFromDanger (playerFiringNearby, false);
		} 

		TargetPathing tp = GetComponent<TargetPathing> ();
		if(tp){
			MissionObjective mo = tp.killObjective;
			if(mo != null && mo.parentMission != null){
				MissionActions ma = mo.parentMission;
				ma.tryToCompleteKillObjective(mo.objectiveId, KillObjectiveType.meleeKill, meleeOwnerId);
			}
		}
		bodyPathing.bodyGuardDidDie ();
	}



	public override void OnTriggerEnter (Collider other)
	{
		// Runs only on the local instance, only for the player's passive panic bubble, and only
		// while the guard is not already hunting.
		if(sync.isLocal() && other.gameObject.name == "PlayerPassivePanicBubble" && !ballistics.isHunting){

			PlayerMovement player = (other.transform.parent).GetComponent<PlayerMovement> () as PlayerMovement;
			

			
			if(player && !player.getIsRagdolling()){
				
				Transform testFrom = transform.FindChild("RootJoint/RD_SpineVert");
				
				// Uses the head under the newer skeleton when RD_SpineVert exists, otherwise the
				// older skeleton's head path.
				if(testFrom != null){
					testFrom = transform.FindChild("RootJoint/RD_SpineVert/RD_SpineTop/RD_Head/HeadNub");
				}else{
					
					testFrom = transform.FindChild("RootJoint/Pelvis/Spine_Bot/Spine_Top/spineVerticalController/spineHorizontalControlle/Spine_Chest/Neck/Head");//backup option for the old skeleton
				}
				
				// Measured from root to root, not head to head, so the vision cone test below
				// ignores height differences.
				Vector3 headToHeadVector = player.transform.position - transform.position;
				
				if(StaticMethods.calculateVisibilityFromTransformToAnother(testFrom, player.transform, worldColliderAndLowWallLayerMask, true)){
					
					Debug.DrawRay(testFrom.position, player.transform.position - testFrom.position, Color.red, 30);
					
					// Half the vision angle on each side, so an angleOfVision of 90 accepts
					// players within 45 degrees of forward.
					if(Vector3.Angle(transform.forward, headToHeadVector) < ballistics.angleOfVision / 2){
						
						aggroFromPlayer(other.transform.parent.gameObject);
					}
					
					
				}
				
				
			}
			
			
			
		}
	}

	public virtual bool aggroFromPlayer(GameObject playerObj){
		PlayerMovement player = playerObj.GetComponent<PlayerMovement> () as PlayerMovement;
		if(player && !player.getIsRagdolling() && bodyPathing){

			// True while searching, while idle if this guard is not restricted to aggroing only
			// when targeted, or while hunting an incognito target.
			bool usuallyShouldBeAbleToNoticeGuards = bodyPathing.bodyBallistics.isSearching
				|| (!shouldAggroOnlyWhenTargeted && !bodyPathing.ballistics.isHunting)
				|| (bodyPathing.bodyBallistics.isHunting && bodyPathing.bodyBallistics.targetIsIncognito);
			if(shouldAggroOnlyWhenTargeted && !usuallyShouldBeAbleToNoticeGuards){
				// If no threat is known yet, the player is only remembered and a countdown starts,
				// and false tells the caller no aggro happened.
				if(!bodyPathing.threatDetected){ //just start counting down until you forget they did something off screen
					if(playerFiringNearby != playerObj){
						bodyPathing.targetsPathing.setPlayerFiringNearby(playerObj);
					}
					playerFiringNearby = playerObj; //used if the player kills a guard in the next few seconds)
					startCountdownToForgetNearbyShots(); //make sure he doesn't use a bunch of knives on the guard for some reason causing slow down
					return false;
				}

				// Once a threat is already detected, the restriction is lifted for good and later
				// sightings take the normal branch.
				shouldAggroOnlyWhenTargeted = false;

				bodyPathing.protectFromDanger(playerObj, false);
				
				return true;
			}else{

				// The override flag is passed on as whether the guard could usually notice the
				// player.
				bodyPathing.protectFromDanger(playerObj, usuallyShouldBeAbleToNoticeGuards);

				return true;
			}
		}
		return false;
	}



}
