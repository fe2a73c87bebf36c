/*
 * Drives a mini tank toward its target and turns it to face it. Each Update, while tracking or
 * engaging, it sets the NavMeshAgent destination and steps the parent's yaw toward the target. It
 * then passes the agent's speed to the audio and its velocity to the animation controller. The
 * agent's own rotation is off, so this yaw stepping does all the turning.
 */
using UnityEngine;

public class MiniTankMovement : MonoBehaviour {
	[HideInInspector]
	public UnityEngine.NavMeshAgent agent;
	
	public float rotationSpeed;
	
	public Transform targetTransform;

	[HideInInspector]
	public MiniTankBehaviour behaviour;
	private MiniTankAnimationController anim;
	private TankAudio tankAudio;
	
	public CapsuleCollider thisCollider;
	
	[HideInInspector]
	public Vector3 previousPos, velocity;

	private void Awake() {
		agent = transform.parent.GetComponent<UnityEngine.NavMeshAgent>();
		agent.updateRotation = false;
		
		thisCollider = GetComponent<CapsuleCollider>();
		
		behaviour = GetComponent<MiniTankBehaviour>();
		anim = GetComponent<MiniTankAnimationController>();
		
		tankAudio = GetComponent<TankAudio>();
	}
	
	private void Update() {
		getAgentVelocity();
		
		// Tracking and engaging both need a target and an enabled agent on the NavMesh.
		if((behaviour.currentBehaviour == TankBehaviourState.tracking
		|| behaviour.currentBehaviour == TankBehaviourState.engaging)
		&& targetTransform != null && agent.enabled && agent.isOnNavMesh
		) {	
			// The destination is refreshed only beyond 15 units, so inside that range the tank
			// stops closing in but still turns toward the target.
			if (Vector3.Distance(transform.position, targetTransform.position) > 15) {
				agent.SetDestination(targetTransform.position);
			}
			
			
			Quaternion lookRot = Quaternion.LookRotation(targetTransform.position - transform.position, Vector3.up);
		
			adjustHorizontallyToRotation(lookRot);
		}
		
		tankAudio.setSpeed(agent.velocity.magnitude);
		
		
		anim.setMovementVector(agent.velocity);
	}
	
	public void setTracking(Transform transformToFollow){
		targetTransform = transformToFollow;
		
	}
	
	/// <summary>
	/// Turns the parent by rotationSpeed degrees per call in the shorter direction around the
	/// circle. For example, with the parent at 350 and the target at 10, the first branch applies
	/// because 10 &lt; 170, so yaw grows to 355 and wraps past 360.
	/// </summary>
	private void adjustHorizontallyToRotation(Quaternion rotationToTurnToward) {
		Transform parent = transform.parent.transform;

		
		// Stepping stops once this object's yaw is within rotationSpeed of the target's, so it
		// doesn't keep stepping back and forth around it.
		if (Mathf.Abs (transform.rotation.eulerAngles.y - rotationToTurnToward.eulerAngles.y) > rotationSpeed) {
			
			float newYRotation = 0;
			if (parent.rotation.eulerAngles.y > 180 && rotationToTurnToward.eulerAngles.y < 180) {
				if (rotationToTurnToward.eulerAngles.y < parent.rotation.eulerAngles.y - 180) {
					newYRotation = parent.localRotation.eulerAngles.y + rotationSpeed;
				} else {
					newYRotation = parent.localRotation.eulerAngles.y - rotationSpeed;
				}
			} else if (parent.rotation.eulerAngles.y < 180 && rotationToTurnToward.eulerAngles.y > 180) {
				
				if (parent.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y - 180) {
					newYRotation = parent.localRotation.eulerAngles.y - rotationSpeed;
					
				} else {
					newYRotation = parent.localRotation.eulerAngles.y + rotationSpeed;
				}
			} else {
				if (parent.rotation.eulerAngles.y > rotationToTurnToward.eulerAngles.y) {
					newYRotation = parent.localRotation.eulerAngles.y - rotationSpeed;
				}
				if (parent.rotation.eulerAngles.y < rotationToTurnToward.eulerAngles.y) {
					newYRotation = parent.localRotation.eulerAngles.y + rotationSpeed;
				}
			}
			
			parent.localRotation = Quaternion.Euler(parent.localRotation.eulerAngles.x, newYRotation, parent.localRotation.eulerAngles.z);
		}
	}
	
	/// <summary>
	/// Gives the displacement since the previous call, per frame rather than per second; Update
	/// refreshes the velocity field with it.
	/// </summary>
	private Vector3 getAgentVelocity() {
		Vector3 currentPos = transform.position;
		velocity = currentPos - previousPos;
		previousPos = currentPos;
		
		return velocity;
	}
}
