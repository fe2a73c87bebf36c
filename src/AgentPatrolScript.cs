/*
 * Walks a NavMeshAgent through a list of patrol points, advancing when the agent's trigger touches
 * the point it is heading for. Start can rebuild the list from the tagged children of the set
 * roots and shuffle it, then sends the agent to the point at patrolPointIndex. Reaching an
 * ActivityArea assigns the agent to it and waits that area's time before moving on; any other
 * point moves it on at once. goToNextPatrolPoint frees the agent from its pathing component's
 * activity, picks the next index and sets the destination. While isBusyDoingSomethingElse is set,
 * arrivals are ignored until resumePatrol clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AgentPatrolScript : MonoBehaviour {

	public GameObject[] patrolPoints;
	public int patrolPointIndex = 0;
	[HideInInspector] public bool isBusyDoingSomethingElse = false;

	public bool shouldUseSet = false;
	public Transform[] patrolSetArray;

	public bool shouldShufflePoints = false;
	public bool shouldAlwaysPickRandomNextPoint = false;

	public void Start(){

		if (shouldUseSet) {
			List<GameObject> patrolPointList = new List<GameObject> ();
			// Only the direct children of each set root are read, and only those tagged
			// PatrolPoint; if none are found, the inspector list is kept.
			for (int l = 0; l < patrolSetArray.Length; l++) {
				foreach (Transform tr_i in patrolSetArray[l]){
					if(tr_i.gameObject.tag == "PatrolPoint"){
						patrolPointList.Add(tr_i.gameObject);
					}
				}
			}
			if(patrolPointList.Count > 0){
				this.patrolPoints = patrolPointList.ToArray();
			}

		}


		if(this.shouldShufflePoints == true){
			List<GameObject> suffleList = patrolPoints.ToList ();
			StaticMethods.Shuffle<GameObject> (suffleList);
			this.patrolPoints = suffleList.ToArray();
		}

		if (patrolPoints.Length > 0 && isBusyDoingSomethingElse == false) {
			// Move to First Point
			NavMeshAgent nma = GetComponent<NavMeshAgent>();
			if(nma != null && nma.enabled && nma.isOnNavMesh){
				nma.SetDestination(this.patrolPoints[this.patrolPointIndex].transform.position);
			}
		}
	}

	public void resumePatrol(){
		this.isBusyDoingSomethingElse = false;
		NavMeshAgent nma = GetComponent<NavMeshAgent> ();
		if (nma != null && nma.enabled && nma.isOnNavMesh) {

			// An index past the end wraps back to the first point before the agent resumes.
			if(patrolPoints.Length <= patrolPointIndex){
				this.patrolPointIndex = 0;
			}

			if(this.patrolPoints.Length > 0)
				nma.SetDestination (this.patrolPoints [this.patrolPointIndex].transform.position);
		}
	}

	public void OnTriggerEnter(Collider other){
		// Only the point currently targeted counts, so passing through any other patrol point does
		// nothing.
		if (isBusyDoingSomethingElse == false && patrolPoints.Length > patrolPointIndex && other.gameObject == patrolPoints[patrolPointIndex]) {

			ActivityArea aa = other.GetComponent<ActivityArea>();
			if(aa != null){
				aa.assignAgentToActivity(this.gameObject);				
				StartCoroutine(waitBeforeGoingToNextPatrolPoint(aa.timeToWaitAtActivity));
			}else{
				// Move To  Next
				goToNextPatrolPoint();
			}
		}
	}

	IEnumerator waitBeforeGoingToNextPatrolPoint(float timeToWait){
		yield return new WaitForSeconds (timeToWait);
		goToNextPatrolPoint ();
	}

	public void goToNextPatrolPoint(){
		
		// The enforcer pathing component takes precedence; only when it is absent are the
		// AgentPathing and TrackaCat activities cleared.
		AgentEnforcerPathing aep = GetComponent<AgentEnforcerPathing> ();
		if (aep != null) {
			if(aep.activity != null){
				aep.activity.clearAgentFromActivity(this.gameObject);
			}
		} else {
			AgentPathing ap = GetComponent<AgentPathing>();
			if(ap != null){
				if(ap.activity != null){
					ap.activity.clearAgentFromActivity(this.gameObject);
				}
			}
			TrackaCat tc = GetComponent<TrackaCat>();
			if(tc != null){
				if(tc.activity != null){
					tc.activity.clearAgentFromActivity(this.gameObject);
				}
			}
		}

		// The length check stops the redraw loop from spinning forever, because a single point can
		// never yield a different index.
		if (shouldAlwaysPickRandomNextPoint && patrolPoints.Length > 1) {
			int prevIndex = this.patrolPointIndex;
			this.patrolPointIndex = Random.Range (0, this.patrolPoints.Length);
			while(this.patrolPointIndex == prevIndex){
				this.patrolPointIndex = Random.Range (0, this.patrolPoints.Length);
			}

		} else {
			// Sequential order wraps around: with three points, index 2 becomes 3 and then 0.
			this.patrolPointIndex += 1;
			if(this.patrolPoints.Length <= this.patrolPointIndex){
				this.patrolPointIndex = 0;
			}
		}

		NavMeshAgent nma = GetComponent<NavMeshAgent> ();
		if (nma != null && nma.enabled && nma.isOnNavMesh) {
		
			nma.SetDestination (this.patrolPoints [this.patrolPointIndex].transform.position);
		
		}
	}


}
