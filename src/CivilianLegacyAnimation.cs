/*
 * Drives an agent's legacy Animation clips from the speed passed to setMovementSpeed, choosing
 * idle, walk or run. Moving and running flags from AgentAnimationController remember the current
 * state, so clips change only on a threshold crossing. The walk clip's rate follows the agent's
 * speed, and setIdle can swap the clip used when the agent stops.
 */
using UnityEngine;

public class CivilianLegacyAnimation : AgentAnimationController {

	public Animation legacyAnim;
	private string baseIdle = "Basic_Idle_Long_Legacy";
	private string idle = "Basic_Idle_Long_Legacy";
	private string walk = "Basic_Walk_Forward_Legacy";
	private string run = "Basic_Run_Forward_Scared_Legacy";
	private string getUpFront = "Basic_Getup_Front_GetUp_Legacy";
	private string getUpBack = "Basic_GetUp_Back_GetUp_Legacy";

	[HideInInspector]public NavMeshAgent agent;


	public override void Awake(){
	
		this.legacyAnim = this.GetComponent<Animation> ();
		this.agent = this.GetComponent<NavMeshAgent> ();
	}

	public override void Start(){

		// The base walk rate is 2.4, which is also the rate reached at full agent speed.
		legacyAnim[walk].speed = 2.4f;

		if(this.shouldRandomiseIdle == true){
			legacyAnim.Play (idle);
		}

	}

	public override void setMovementSpeed(float speed){

		this.charspeed = speed;
		
		// Speeds above 0.2 count as moving and speeds above 4.5 as running; a speed of exactly 0.2
		// changes nothing.
		if(speed > 0.2f){
			
			if (this.agent != null) {
		
				if(agent.speed != 0){
					// This scales 2.4 by speed / agent.speed. With agent.speed 3.5 and speed
					// 2, the rate is about 1.37. At full agent speed the rate is 2.4.
					legacyAnim[walk].speed = 2.4f * (speed / agent.speed);
				}
				else{
					// Here agent.speed is zero, so the subtracted term is zero and the rate stays
					// 2.4.
					legacyAnim[walk].speed = 2.4f - (agent.speed * (1-speed/2.5f));
				}
			
			}
			
			// The first movement starts its clip at once; later walk and run switches cross-fade
			// over 0.2 seconds.
			if(currentMoving == false){
				
				currentMoving = true;
				
				if(speed > 4.5f){
					legacyAnim.Play(run);
					currentRunning = true;
				}
				
				if(speed <= 4.5f){
					legacyAnim.Play (walk);
				} 
			}
			
			if(currentRunning == false && speed > 4.5f){
				
				legacyAnim.CrossFade(run, 0.2f);
				currentRunning = true;
				
			}
			
			if(currentRunning == true && speed <= 4.5f){
				
				legacyAnim.CrossFade(walk, 0.2f);
				currentRunning = false;
				
			}


		}
		
		if(speed < 0.2f && currentMoving == true){
			
			currentMoving = false;
			currentRunning = false;
			
			legacyAnim.Play(idle);


		}

	}

	public override void setRagdoll() {
	
	}

	public override void setGetUpFront() {
		this.legacyAnim.Play (getUpFront);	
	}

	public override void setGetUpBack() {
		this.legacyAnim.Play (getUpBack);
	}

	public void setIdle(string idleAnim) {
		// The new clip takes effect the next time the agent stops, not at once.
		this.idle = idleAnim;
	}

	public void setBaseIdle(){
		this.idle = baseIdle;
	}
}
