/*
 * A stripped-down agent that stays still until a chase target is set and close enough, then walks
 * and later runs toward it. Start sets up a repeating check; becameVisible sets the local player
 * as the target.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class M_35_AgentPathing : AgentPathing {

	public GameObject objectToZombieAt;
	public bool inRunMode;
	public bool isFollowing;

	public override void Awake(){
		base.Awake();
		M_35_AgentRenderer agRen = skin.GetComponent<M_35_AgentRenderer>();
		if(agRen){
			agRen.pathing = this;
		}
	}

	public override void Start () {
		previousPos = transform.position;
		// A preset destination is set with zero speed, so the agent does not move toward it yet.
		if(presetDestinationFlag && !busyWithActivity && agent.isOnNavMesh){
			agent.speed = 0;
			agent.SetDestination(presetDestination);
		}
		agentEnabled = true;
		InvokeRepeating("setRotationAtInterval",0,0.05f);
		InvokeRepeating("updateAnimatorSpeed",0,speedCheckInterval);
		// The first check runs after 3 seconds. Each agent picks its repeat interval once, between
		// 0.5 and 2.5 seconds.
		InvokeRepeating("periodicallySetDestOnZombieTarget",3,UnityEngine.Random.Range(0.5f,2.5f));
	}

	public override void OnDestroy(){
		base.OnDestroy();
		CancelInvoke("periodicallySetDestOnZombieTarget");
	}

	public override void Update () {
		if(GamePauseController.paused){
			if(!agentsWerePaused){
				agentsWerePaused = true;
			}
		}
	}

	/// <summary>
	/// Distance only ever moves the agent to a higher speed. Example: at 60 units it stays still;
	/// at 40 it starts following at speed 4; at 20 it runs at 10. Once following, it keeps chasing
	/// even if the distance grows.
	/// </summary>
	public void periodicallySetDestOnZombieTarget(){
		if(objectToZombieAt != null && agent != null && agent.isOnNavMesh){
			if(!isFollowing){
				if(Vector3.Distance(transform.position,objectToZombieAt.transform.position) < 50){
					isFollowing = true;
					agent.speed = 4;
				}else{
					agent.speed = 0;
				}
			}
			if(!inRunMode && isFollowing){
				if(Vector3.Distance(transform.position,objectToZombieAt.transform.position) < 25){
					inRunMode = true;
					agent.speed = 10;
				}else{
					agent.speed = 4;
				}
			}
			if(isFollowing){
				agent.SetDestination(objectToZombieAt.transform.position);
			}
		}
	}

	/// <summary>
	/// Runs only the first time, and only when a local player exists. It resets run mode so the
	/// next check picks the speed from the distance again.
	/// </summary>
	public void becameVisible(){
		if(!isVisible && PlayerMovement.current != null){
			isVisible = true;
			objectToZombieAt = PlayerMovement.current.gameObject;
			agent.speed = 0;
			inRunMode = false;
		}
	}


	//Override functions
	public override void beginHunters(){}
	public override void setBeginToPanic(Vector3 threatPosition){}
	public override void OnTriggerEnter(Collider other){}
	public override void changeTargetToNewRandom(){}
	public override void setLeaveArea(GameObject despawnObject, NavMeshPath pathToUse){}
	public override void goToOtherActivity(Vector3 activityPos){}
	}
