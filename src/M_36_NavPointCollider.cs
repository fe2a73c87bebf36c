/*
 * Stops this object's NavMeshAgent whenever it is more than distanceCutoff units from parentAgent,
 * restores the saved speed once it is back in range, and passes trigger hits on to parentAgent.
 */
using UnityEngine;
using System.Collections;

public class M_36_NavPointCollider : MonoBehaviour
{
	[HideInInspector]
	public M_36_BikeAgent					parentAgent;

	private NavMeshAgent					agent;
	private float							pausedSpeed;
	private bool							inCutOffMode;
	[HideInInspector]
	public bool								beingCutOff;

	private float							distanceCutoff = 40.0f;
	private float							timeBeforeStartAutoCutOff = 10.0f;
	
	void Awake()
	{
		agent = GetComponent<NavMeshAgent>();
	}

	void Start()
	{
		// Distance checks stay off for the first timeBeforeStartAutoCutOff seconds (10 by
		// default).
		StartCoroutine(waitBeforeStartingCutOffMode());
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (parentAgent != null) {
			parentAgent.navPointTriggerEnter(other);
		}
	}
	
	void Update()
	{
		if (inCutOffMode) {
			if (parentAgent != null && !beingCutOff) {
				// Are we outside our distance?
				if (Vector3.Distance(transform.position,parentAgent.transform.position) > distanceCutoff) {
					// Cut Off Mode
					if (agent != null) {
						pausedSpeed = agent.speed;
						// StartCoroutine runs the coroutine up to its first yield at once, so
						// beingCutOff is already true and no second pause starts on later frames.
						StartCoroutine(waitUntilCloseEnoughToBodyToResume());
					}
				}
			}

		}
	}

	IEnumerator waitBeforeStartingCutOffMode() {
		yield return new WaitForSeconds(timeBeforeStartAutoCutOff);
		inCutOffMode = true;
	}

	IEnumerator waitUntilCloseEnoughToBodyToResume() {
		beingCutOff = true;
		agent.speed = 0.0f;
		// Example with the 40-unit cutoff: at 45 units the agent waits at speed 0, and once the
		// gap is 40 or less the saved speed is restored.
		while (Vector3.Distance(transform.position,parentAgent.transform.position) > distanceCutoff) {
			yield return null;
		}
		
		if (agent != null) {
			agent.speed = pausedSpeed;
		}
		beingCutOff = false;
	}
}
