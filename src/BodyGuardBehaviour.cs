using UnityEngine;

/// <summary>Told what a guard is doing (passive, searching, fighting from cover or in the open, dead); nothing reads it back.</summary>
public class BodyGuardBehaviour : MonoBehaviour {

	public void setBehaviourState(GuardBehaviourState newState){
	}
}
