using UnityEngine;

/// <summary>What a guard is doing (passive, searching, fighting from cover or in the open, dead).</summary>
public class BodyGuardBehaviour : MonoBehaviour {

	public GuardBehaviourState currentState;

	public void setBehaviourState(GuardBehaviourState newState){
		currentState = newState;
	}
}
