using UnityEngine;

/// <summary>
/// Walks patrolPoints in order until a threat is detected, then falls back to the escort logic.
/// </summary>
public class BodyGuardPathingPatrol : BodyGuardPathing {
	////Basically, a body guard that is patrolling guards certain stuff, until its a lot easier for it to justr ely on its target, so it can return to a protection roll
	//for this reason it stays here and doesn't continue unless it needs to go back to work
	//it also has different navmesh search settings since it has to be able to roam around and isn't just lazily following his target around a corner
	//move speed is also different. we will have to mess around with this some more
	[HideInInspector]
	public int patrolPointIndex;

	public GameObject[] patrolPoints;

	public override void pathingStart(){
		if(shouldAddSelfToArray && target != null){
			TargetPathing targetsPathing = target.GetComponent<TargetPathing> () as TargetPathing;
			if (targetsPathing) {
				targetsPathing.addBodyGuardToOtherArray (this);
			}
		}
		base.pathingStart ();
	}

	//different find position method
	//just go to the current patrol point
	public override Vector3 findPosition(){
		
		if (!threatDetected) {
			agent.speed = walkSpeed;

			if(patrolPointIndex < patrolPoints.Length){
				return patrolPoints[patrolPointIndex].transform.position;
			}	
		}

		agent.speed = runSpeed;
		if(targetNeedsShield){
			targetNeedsShield = false;
		}
		return base.findPosition ();

	}

	/// <summary>
	/// Advances only on entering the current point's trigger while calm. With 3 points the order is
	/// 0, 1, 2, 0.
	/// </summary>
	public override void OnTriggerEnter(Collider other){
		if (patrolPointIndex < patrolPoints.Length && other.gameObject == patrolPoints[patrolPointIndex] && !threatDetected) {
			patrolPointIndex++;
			if(patrolPoints.Length == patrolPointIndex){
				patrolPointIndex = 0;
			}
			if(agent.enabled && agent.isOnNavMesh){
				agent.SetDestination(patrolPoints[patrolPointIndex].transform.position);
			}
		}
	}




	
}
