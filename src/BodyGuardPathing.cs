using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Escorts the object in target. With no threat it keeps a ring slot around him. When he needs a
/// shield, the first guards by index stand between him and the threat. Guards reach cover-based
/// positions only when findPosition does not return Vector3.zero.
/// </summary>
public class BodyGuardPathing : AgentEnforcerPathing {

	public GameObject  target;

	[HideInInspector]
	public TargetPathing targetsPathing;
	[HideInInspector]
	public CoverScript targetsCover;
	[HideInInspector]
	public BodyGuardBallistics bodyBallistics;
	[HideInInspector]
	public BodyGuardReactions bodyReactions;
	[HideInInspector]
	public EmotionalController emotions;


	[HideInInspector]
	public bool shouldAddSelfToArray = true;
	public int index;
	[HideInInspector]
	public int numberOfBodyGuards;
	[HideInInspector]
	public float distance = 2f; //we also copy this from the targetsPathing, if he exists
	[HideInInspector]
	public bool guardingBegun;
	[HideInInspector]
	public bool threatDetected;
	[HideInInspector]
	public bool targetNeedsShield;
	[HideInInspector]
	public bool knowWhereThreatIs;
	[HideInInspector]
	public float slowUpdateInterval = 0.3f;
	[HideInInspector]
	public bool charging;
	[HideInInspector]
	public CoverScript cover;
	[HideInInspector]
	public Vector3 normalPosition;

	public int waitBeforeMoveUpMin = 7;
	public int waitBeforeMoveUpMax = 15;
	[HideInInspector]
	public int minimumNumberOfGuardsInShield;
	IEnumerator moveUpRoutine;

	public float associatePlayerToBodyRange = 10f;
	public float noticeBodyWithoutDirectLineThreshold = 5f;
	public float noticeBodyWithDirectLineThreshold = 20f;
	public float protectionAngle = Mathf.PI; //search for the player within this angle from the direction to the threat (maximum 360)

	[HideInInspector]
	public bool preemptiveTargetSet;
	[HideInInspector]
	public GameObject preemptiveTarget;

	[HideInInspector]
	public BodyGuardBehaviour behavior;

	[HideInInspector]
	public bool inFormation;

	[HideInInspector]
	public bool isSimple;

	public override void Awake(){
		behavior = GetComponent<BodyGuardBehaviour> () as BodyGuardBehaviour;
		cover = GetComponent<CoverScript> () as CoverScript;
		bodyBallistics = GetComponent<BodyGuardBallistics> () as BodyGuardBallistics;
		emotions = GetComponent<EmotionalController> () as EmotionalController;
		bodyReactions = GetComponent<BodyGuardReactions> () as BodyGuardReactions;

		base.Awake ();
	}
	

	
	/// <summary>
	/// target must be set here because it is dereferenced before any check. Shield size and
	/// distance are copied from the target's pathing only when this guard registers with it;
	/// otherwise distance keeps its default of 2.
	/// </summary>
	public override void pathingStart(){
		targetsPathing = target.GetComponent<TargetPathing> () as TargetPathing;
		bodyBallistics.bodyGBossTargetPathing = targetsPathing;
		targetsCover = target.GetComponent<CoverScript> () as CoverScript;
		if(shouldAddSelfToArray && targetsPathing){
			targetsPathing.addBodyGuardToOtherArray(this);

			minimumNumberOfGuardsInShield = targetsPathing.minimumNumberOfGuardsInShield;
			
			distance = targetsPathing.distance;


			if(targetsPathing.associatedGuardsStartDrawn){
				inventory.shouldStartWithWeaponOut = true;

				weaponSwitch.pullOutWeapon();
			}
		}

		// This runs before base.pathingStart, so a preset threat is already known when the base
		// setup runs.
		if(preemptiveTargetSet){
			protectFromDanger(preemptiveTarget, false);
		}

		base.pathingStart ();
	}

	public override void pathingDestroy(){
		base.pathingDestroy ();
	}

	
	/// <summary>
	/// guardingBegun is set even when the agent is off the NavMesh, so slowUpdate keeps retrying
	/// the destination every update.
	/// </summary>
	public override void beginHunters(){
		if(agent && agent.enabled && agent.isOnNavMesh){
			agent.SetDestination (findPosition ());
		}

		
		guardingBegun = true;
	}


	public override void pathingUpdate (float dt) {
		if (GamePauseController.paused || !gameObject.activeInHierarchy || isDisabled) {
			return;
		}
		slowUpdate (dt);



		// Simple guards skip the base update and are moved only by cheapNavigation.
		if (!isSimple) {
			base.pathingUpdate (dt);
		}
	}

	//for navigation that doesn't matter as much to the actions of the agent
	public void slowUpdate(float dt){
		if (!getIsRagdolling ()) {
			if (!isThreatenedByGrenade) {
				if(guardingBegun && !charging && !bodyBallistics.hasBeenToldToSearchByTarget) {
					normalPosition = findPosition ();

					if (normalPosition != Vector3.zero) {
						if (!isSimple) {		
							if(agent && agent.enabled && agent.isOnNavMesh){									
								
								setNewDestination (normalPosition, false);
							}
						} else {
							cheapNavigation(normalPosition);
						}
						
					}
				}
			}else if(agent.enabled && agent.isOnNavMesh){
				agent.SetDestination(safePlaceAwayFromGrenade);
			}

			if(!isSimple){
				// The magnitude is divided by the frame time. For example, 0.1 in a 0.016 s frame
				// gives 6.25, which is over 5, so the run animation plays.
				if (velocity.magnitude / Time.deltaTime > 5f) {
					anim.setRunning(true);
				} else {
					anim.setRunning(false);
				}
			}


		}
		
	}

	//function handles navigation strategy
	public virtual Vector3 findPosition(){
		//by default positions evenly in a circle, no AI whatsoever


		inFormation = false;

		//if there are no enemies, wallk in a circle around target
		if (!threatDetected && target != null) {//target is null for agents actively hunting for player

			// Only indices above 0 get a ring slot. Index 0 falls through to the threat branches
			// below.
			if(index > 0){
				Vector3 targetPosition = target.transform.position;
				inFormation = true;

				// numberOfBodyGuards must be positive here. With 4 guards, index 1 gives π/2, a
				// slot distance units along −x from the target. Index 2 gives π, a slot along +z.
				float angularChunk = (float)index * (2 * Mathf.PI / (float)numberOfBodyGuards); //angle of index * 360 / numBodyGuards
				float xDestination = targetPosition.x - distance * Mathf.Sin (angularChunk);
				float zDestination = targetPosition.z - distance * Mathf.Cos (angularChunk);
				
				NavMeshHit hit;
				
				// Tries a NavMesh point within distance first, then the nearest NavMesh edge. The
				// raw ring point is used only when both fail.
				if (NavMesh.SamplePosition (new Vector3 (xDestination, targetPosition.y, zDestination), out hit, distance, agent.areaMask)) {
					return hit.position;
				} else if (NavMesh.FindClosestEdge (new Vector3 (xDestination, targetPosition.y, zDestination), out hit, agent.areaMask)) {
					return hit.position;
				} else {
					return new Vector3 (xDestination, targetPosition.y, zDestination);
				}
				
			}
		}




		
		//if there are enemies, go into one of the three behaviours 1. wait for others in cover 2. go for the kill 3. stand and fight
		
		//1. if there are this many body Guards or less that are not hauling, we should put up the shield
		//a. this body guard should protect the other one by moving adjacent to a low wall or hiding in a cover zone if they are already there
		if (index < minimumNumberOfGuardsInShield+1 && targetNeedsShield) {
			emotions.setProtective();
			if(targetsCover.inCover){//check if they should switch cover zones, if they are in cover


				//be sure that not only is their cover grid zone different, but the enter into the same cover zone grid
				if(cover.coverObjectToUse != targetsCover.coverObjectToUse){
					cover.enterCover(targetsCover.coverObjectToUse.GetComponent<CoverZone> () as CoverZone);
				}
				return cover.interactWithCover();
			}else{
				inFormation = true;
				//or, if he should stay here and simply shield the target by intercepting
				if(cover.inCover){
					cover.comeOutOfCover();
				}


				Vector3 target2Position = target.transform.position;

				// Direction from threat to target in Atan2(x, z) form. Subtracting distance along
				// it puts the guard between the target and the threat.
				float targetAngle = Mathf.Atan2(target2Position.x - cover.threatPosition.x, target2Position.z - cover.threatPosition.z);
				
				// Even indices step to one side and odd indices to the other. With protectionAngle
				// π and 5 guards the step is π/4: index 0 and 1 get 0, 2 gets +π/4, 3 gets −π/4
				// and 4 gets +π/2.
				float randomAngleAdjustment = (numberOfBodyGuards <= 1 ? 0 : protectionAngle / (numberOfBodyGuards - 1));

				float xDestination;
				float zDestination;

				if (index % 2 == 0) { //try to zig zag agents on each side of target until they have filled up a semicircle in the protect cone
					xDestination = target.transform.position.x - (distance) * Mathf.Sin (targetAngle + ((float)index / 2f) * randomAngleAdjustment);
					zDestination = target.transform.position.z - (distance) * Mathf.Cos (targetAngle + ((float)index / 2f) * randomAngleAdjustment);
				} else {
					xDestination = target.transform.position.x - (distance) * Mathf.Sin (targetAngle - (((float)index - 1) / 2) * randomAngleAdjustment);
					zDestination = target.transform.position.z - (distance) * Mathf.Cos (targetAngle - (((float)index - 1) / 2) * randomAngleAdjustment);
				}
				NavMeshHit hit;
				
				if (NavMesh.SamplePosition (new Vector3 (xDestination, target.transform.position.y, zDestination), out hit, distance, agent.areaMask)) {
					return hit.position;
				} else if (NavMesh.FindClosestEdge (new Vector3 (xDestination, target.transform.position.y, zDestination), out hit, agent.areaMask)) {
					return hit.position;
				} else {
					return new Vector3 (xDestination, target.transform.position.y, zDestination);
				}
			}
		//2. send bodyguard towards last position indiscriminantly
		}else if(knowWhereThreatIs){
			if(inventory.isShieldAgent){
				emotions.setProtective();
			}
			return cover.interactWithCover ();
		}


		return Vector3.zero;

		
	}

	/// <summary>
	/// The base computes the escape point first. The thrower is then resolved through the network
	/// id stored on the grenade and his "Armature" child.
	/// </summary>
	public override void calculateSafePlaceFromGrenade ()
	{
		
		base.calculateSafePlaceFromGrenade ();

		//find who threw grenade

		Transform damagingPlayerTransform = ClientScene.FindLocalObject (threateningGrenade.GetComponent<ProjectileDetails>().ownerNetworkViewID).transform.FindChild ("Armature");

		GameObject damagingPlayer = damagingPlayerTransform == null ? null : damagingPlayerTransform.gameObject;



		if (damagingPlayer != null) {

			if(StaticMethods.calculateVisibilityFromTransformToAnother(transform, damagingPlayer.transform, bodyBallistics.worldColliderAndLowWallLayerMask, false)){
				// True while searching, while not hunting, or while hunting a target who is
				// incognito.
				bool usuallyShouldBeAbleToNoticeGuards = (bodyBallistics.isSearching || !bodyBallistics.isHunting || (bodyBallistics.isHunting && bodyBallistics.targetIsIncognito));
				protectFromDanger(damagingPlayer, usuallyShouldBeAbleToNoticeGuards);
			}else if(!threatDetected){
				//no one sees the thrower, so everyone searches the place he threw from
				targetsPathing.setAllAgentsToSearch(damagingPlayer.transform.position, null);
			}else{
				bool usuallyShouldBeAbleToNoticeGuards = (bodyBallistics.isSearching || !bodyBallistics.isHunting || (bodyBallistics.isHunting && bodyBallistics.targetIsIncognito));
				
				if(usuallyShouldBeAbleToNoticeGuards){
					protectFromDanger(damagingPlayer, usuallyShouldBeAbleToNoticeGuards);
				}
			}
		}
	}
	
	/// <summary>
	/// Clears this guard out of the target, cover, area, objective and post bookkeeping, then
	/// alerts guards who can see the body.
	/// </summary>
	public void bodyGuardDidDie(){
		emotions.setDead();
		targetsPathing.bodyGuardDidDie (this.gameObject);
		cover.comeOutOfCover();
		behavior.setBehaviourState (GuardBehaviourState.dead);
		// The layer is saved before this change, so the overlap sphere below still finds
		// colliders on the guards' own layer.
		int guardLayer = this.gameObject.layer;
		this.gameObject.layer = LayerMask.NameToLayer("PanicAgent");
		if (guardingArea) {
			guardingArea.guardDidDie(this.gameObject.transform.parent.gameObject);
		}
		if(clearObjectiveObject){
			clearObjectiveObject.setAgentAsCleared(transform.parent.gameObject);
		}
		weaponSwitch.tryDeactivateWeapon ();
		if (guardPost) {
			guardPost.setGuardAsCleared(transform.parent.gameObject);
		}

		//send a message to all other body guards that I have died
		if (!threatDetected && !jumpingOffEdge){ //if it's already in a protect situation, we don't need to apply this gimmick
			
			// Set before the scan so this alert runs only once per guard, and never when a threat
			// was already known.
			threatDetected = true;
			LayerMask layerMask = (LayerMask)(1 << guardLayer);
			Collider[] colliders = Physics.OverlapSphere (transform.position, noticeBodyWithDirectLineThreshold, layerMask);
			
			foreach (Collider col in colliders) {
				CapsuleCollider capCol2 = (CapsuleCollider) col.GetComponent<CapsuleCollider>();
				BodyGuardBallistics otherGBallistics = col.gameObject.GetComponent<BodyGuardBallistics> () as BodyGuardBallistics;
				// The capsule comparison keeps the dying guard from alerting itself.
				if (otherGBallistics && capCol2 != this.GetComponent<CapsuleCollider>()) {
					
					#region Trying to see Body Guard

					// The other guard's head is half its capsule height above its position. The
					// body point is 1 unit above this guard's position.
					Vector3 otherBodyHead = capCol2.transform.position + new Vector3(0f, capCol2.height / 2f, 0f);
					Vector3 dirTo = transform.position + new Vector3(0, 1f, 0) - otherBodyHead;
					
					// A guard notices the body inside half its vision angle, or at any angle when
					// closer than noticeBodyWithoutDirectLineThreshold. The sphere radius caps the
					// range at noticeBodyWithDirectLineThreshold.
					if(Vector3.Angle(capCol2.transform.forward, dirTo) < otherGBallistics.angleOfVision / 2 || dirTo.magnitude < noticeBodyWithoutDirectLineThreshold){
						

						
						//check for direct line of sight to dead guy
						RaycastHit hit;
						// No hit on world or low-wall colliders along the ray counts as a clear
						// view of the body.
						if (!Physics.Raycast (otherBodyHead, dirTo, out hit, dirTo.magnitude, bodyBallistics.worldColliderAndLowWallLayerMask)) {
							
							#endregion
							
							// now that we've done this, associate this body guard with the player we shouldn't be looking for

							LayerMask playerLayerMask = (LayerMask)(1 << LayerMask.NameToLayer("Player"));
							Collider[] results = Physics.OverlapSphere(transform.position, associatePlayerToBodyRange, playerLayerMask);


							// Only the first player collider found is considered.
							if(results.Length > 0){
								
								GameObject resultPlayer = results[0].gameObject;

								Vector3 player2head = resultPlayer.transform.position + new Vector3(0f, resultPlayer.GetComponent<CapsuleCollider>().height / 2f, 0f);
								
								Vector3 player2HeadtoBody2Head = player2head - otherBodyHead;
								
								RaycastHit hit2;
								if (!Physics.Raycast (otherBodyHead, player2HeadtoBody2Head, out hit2, player2HeadtoBody2Head.magnitude, bodyBallistics.worldColliderAndLowWallLayerMask)) {
									//assume that if you can see the player without the other guy in the way that the other guy can
									//we should only associate the player with the body guard if the body guard idiot can see his friend but the player is neither with him or the player cant see him
									
									Debug.Log("associated aggro");
									otherGBallistics.bodyPathing.protectFromDanger(resultPlayer, false);
									// Returning here ends the scan, so guards later in the list
									// are not alerted once one player has been associated.
									return;
								}else{
									Debug.Log ("can't see associated player");
									// Without a visible player, the dead guard itself becomes the
									// threat to move on.
									otherGBallistics.bodyPathing.protectFromDanger(this.gameObject, false);
								}
								
								
							}else{
								Debug.Log ("no player in range to associate");
								otherGBallistics.bodyPathing.protectFromDanger(this.gameObject, false);
								
								
							}
							
							
						}
						

						
						
					}					
					
				}
			}
			
		}			
		
	}
	
	/// <summary>
	/// Ignored while aggro is disabled or ragdolling. The area hears playerSpotted only once per
	/// boss until dangerPassed clears the flag.
	/// </summary>
	public virtual void protectFromDanger(GameObject threat, bool overrideReaction){
		if (aggroDisabled || isRagdolling) {
			return; //don't run aggro if it's disabled
		}

		if (GetComponent<AgentPatrolScript> ()) {
			GetComponent<AgentPatrolScript> ().isBusyDoingSomethingElse = true;
		}
		//this is how we should interact with noticed objects or players. target pathing is the proxy for this idea.
		
		if (threat != null) {	

			targetsPathing.protectFromDanger(threat, overrideReaction);

		}

		//and make sure that we tell our area we've broken our cover
		if(guardingArea && guardingArea.guardsAlertedPerBoss.ContainsKey(targetsPathing) && !guardingArea.guardsAlertedPerBoss[targetsPathing]){
			//only do this the first time the boss becomes aware that the player is nearby
			
			guardingArea.playerSpotted (targetsPathing);
			guardingArea.guardsAlertedPerBoss[targetsPathing] = true;
		}
		
	}
	
	/// <summary>
	/// Reverses the alert state set by protectFromDanger and clears the area flag. Police guards
	/// then evacuate.
	/// </summary>
	public void dangerPassed() {
		
		knowWhereThreatIs = false;


		if(GetComponent<AgentPatrolScript>()){
			GetComponent<AgentPatrolScript>().resumePatrol();
		}

		threatDetected = false;
		bodyBallistics.hasBeenToldToSearchByTarget = false;
		emotions.setChill();
		bodyBallistics.enemies.Clear ();
		bodyBallistics.setNoLongerHunting (bodyBallistics.target, true, true);
		behavior.setBehaviourState (GuardBehaviourState.passive);
		targetsPathing.personalDangerPassed ();
		charging = false;
		cover.comeOutOfCover ();


		//and make sure that we no longer say that you've broken cover
		if(guardingArea && guardingArea.guardsAlertedPerBoss.ContainsKey(targetsPathing) && guardingArea.guardsAlertedPerBoss[targetsPathing]){
			guardingArea.guardsAlertedPerBoss[targetsPathing] = false;
		}

		//evacuation state
		if (faction.faction == Faction.Police) {
			evacuateOffEdge();
		}
	}
	
	
	public void moveUpOnEnemy(){
		behavior.setBehaviourState (GuardBehaviourState.engagingFromCover);
		emotions.setAggro ();
		// The int overload excludes the maximum. With the defaults, the first wait is 7 to 29
		// seconds, and later retries wait 7 to 14 seconds.
		setMoveUpRoutine(waitBeforeFowardMovement (UnityEngine.Random.Range(waitBeforeMoveUpMin, 2 * waitBeforeMoveUpMax)));
	}

	/// <summary>
	/// Stopping the previous routine keeps only one move-up timer running.
	/// </summary>
	public void setMoveUpRoutine(IEnumerator newRoutine){
		if (moveUpRoutine != null) {
			StopCoroutine(moveUpRoutine);
		}
		
		moveUpRoutine = newRoutine;
		StartCoroutine(moveUpRoutine);
	}

	
	public IEnumerator waitBeforeFowardMovement(float timeToWait){
		
		
		yield return new WaitForSeconds (timeToWait);


		//check if they are still priming yourself for an attack
		if (!bodyBallistics.hasBeenToldToSearchByTarget) {
			
			// While the guard can still advance through cover, it waits again instead of charging.
			if (cover.moveTowardTargetInCover ()){
				setMoveUpRoutine(waitBeforeFowardMovement (UnityEngine.Random.Range (waitBeforeMoveUpMin, waitBeforeMoveUpMax)));
			} else if (threatDetected && !getIsRagdolling() && agent && agent.enabled && agent.isOnNavMesh) {
				
				//do AI path check to make sure can get there
				NavMeshPath path = new NavMeshPath ();
				agent.CalculatePath (cover.threatPosition, path);
				
				// The guard charges only when the NavMesh path reaches the threat position
				// completely; otherwise it retries after another wait.
				if (path.status != NavMeshPathStatus.PathPartial && path.status != NavMeshPathStatus.PathInvalid) {
					cover.comeOutOfCover ();
					
					chargeEnemy ();
				} else {
					setMoveUpRoutine(waitBeforeFowardMovement (UnityEngine.Random.Range (waitBeforeMoveUpMin, waitBeforeMoveUpMax)));
				}
				
			}
			
		}

	}
	
	
	public void chargeEnemy(){
		charging = true;
		behavior.setBehaviourState (GuardBehaviourState.engagingDirectly);
		bodyBallistics.engageTargettingPathing (cover.threatPosition);
		if (inventory.isShieldAgent) {
			emotions.setProtective ();			
		} else {
			emotions.setAggro();
		}
		
	}
	
	public void standAndFight(){ //for body guards without shields
		Debug.Log ("Standing and Fighting");
	}
	
	
	public override void OnCollisionEnter(Collision collision){
		
		// Landing is handled only on the local instance. A guard with no NavMesh within 15 units
		// stays falling.
		if (sync.isLocal() && !isRagdolling && isFalling) {
			if(collision.gameObject.tag == "WorldCollider" || collision.gameObject.tag == "Platform"){
				NavMeshHit hit;
				if (NavMesh.SamplePosition(transform.position, out hit, 15f, agent.areaMask)) {
					transform.position = hit.position;
					agent.enabled = true;
					isFalling = false;
					anim.setJumping(false);
					animator.applyRootMotion = true;
					body.isKinematic = true;
					
					

					StartCoroutine(waitBeforeDropShipInit());

				}
				
				
			}
		}
		
	}

	/// <summary>
	/// Waits 0.2 s after landing. initGuards runs only if the target has a ResponseTeam.
	/// </summary>
	IEnumerator waitBeforeDropShipInit(){
		yield return new WaitForSeconds(0.2f);

		ResponseTeam team = target.GetComponent<ResponseTeam>();

		//should they run after the one the guard is already targeting?
		if(bodyBallistics.target && team){
			// An existing target is re-engaged with the reaction override on.
			protectFromDanger(bodyBallistics.target, true);
			team.initGuards();
		}else{
			if(team){
				team.initGuards();
			}
			beginHunters();
		}
	}

	//simple navigation for replacement of NavMeshAgent
	public void cheapNavigation(Vector3 dest){

		transform.position = dest;

	}
	public void setFriendly(bool isFriendly){
		emotions.setFriendly (isFriendly);
	}

}
