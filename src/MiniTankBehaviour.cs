/*
 * Holds the tank's current state, which ballistics and movement read every frame.
 */
using UnityEngine;

public class MiniTankBehaviour : MonoBehaviour {
	public TankBehaviourState currentBehaviour;
	
	private MiniTankBallistics ballistics;
	
	private void Awake() {
		ballistics = GetComponent<MiniTankBallistics>();
	}
	
	public void setBehaviour(TankBehaviourState newBehavior) {
		if (currentBehaviour != newBehavior) {
			currentBehaviour = newBehavior;
		}
	}
}
