using UnityEngine;

/// <summary>
/// Base of a civilian's animation driver: AgentPathing reports its speed, AgentReactions and
/// AgentRagdollReactions the fall and the getting up. CivilianLegacyAnimation plays legacy clips.
/// </summary>
public class AgentAnimationController : MonoBehaviour {

	public bool shouldRandomiseIdle;
	[HideInInspector]
	public float charspeed;
	[HideInInspector]
	public bool currentMoving;
	[HideInInspector]
	public bool currentRunning;

	public virtual void Awake(){
	}

	public virtual void Start(){
	}

	public virtual void setMovementSpeed(float speed){
		charspeed = speed;
	}

	public virtual void setRagdoll(){
	}

	public virtual void setGetUpFront(){
	}

	public virtual void setGetUpBack(){
	}
}
