/*
 * Trigger volume on a race track that counts how often each racer passes and reports those passes
 * to its M_36_CheckPointList. A racer is an object with an M_36_BikeAgent, or a BikeCollisionPart
 * named exactly "BikeBasic_body". Normal points ignore racers, time-check points count and report
 * passes, and finish lines also report a finish. In the editor the box collider is drawn blue, or
 * green when selected.
 */
using UnityEngine;
using System.Collections.Generic;

public class M_36_RaceCheckPoint : MonoBehaviour
{
	#region fields
	[HideInInspector]
	public M_36_CheckPointList			list;
	public float 						speedForSection;
	public RaceCheckPointType			pointType;
	public int							currentLap = 0;
	[HideInInspector]
	public int							index;
	private BoxCollider					box;
	#endregion

	#region properties
	[HideInInspector]
	public Dictionary<GameObject,int>	racerTracker = new Dictionary<GameObject, int>();
	#endregion

	#region methods
	void OnTriggerEnter(Collider other)
	{
		M_36_BikeAgent 	agentBike 	= other.GetComponent<M_36_BikeAgent>();
		BikeCollisionPart givenPart = other.GetComponent<BikeCollisionPart>();
		bool isBikePart 			= false;
		if(givenPart != null && givenPart.name == "BikeBasic_body") {
			isBikePart = true;
		}

		if(list != null) {
			if(agentBike != null || (givenPart != null && isBikePart)) {
				// Set Tracker
				switch(pointType) {
					case RaceCheckPointType.normal: {
						return;
					}
					case RaceCheckPointType.timeCheck: {
						if(!racerTracker.ContainsKey(other.gameObject)) {
							racerTracker[other.gameObject] = 1;
						}
						else {
							racerTracker[other.gameObject]++;
						}

						// currentLap keeps the highest count any racer has reached here; e.g.
						// counts of 2 and 3 leave it at 3.
						if(currentLap < racerTracker[other.gameObject]) {
							currentLap	= racerTracker[other.gameObject];
						}
						
						list.racerPassedThroughCheckPoint(this,other.gameObject);
						break;
					}
					case RaceCheckPointType.finishLine: {
						if(!racerTracker.ContainsKey(other.gameObject)) {
							racerTracker[other.gameObject] = 1;
						}
						else {
							racerTracker[other.gameObject]++;
						}
						
						if(currentLap < racerTracker[other.gameObject]) {
							currentLap	= racerTracker[other.gameObject];
						}
						
						list.racerPassedThroughCheckPoint(this,other.gameObject);
						// The last argument is true only when a BikeCollisionPart entered, which
						// separates that case from an agent entering.
						list.racerPassedThroughFinishLine(this,other.gameObject, givenPart != null);
						break;
					}
				}
			}
		}
	}
	#endregion

	#region debug
	void OnDrawGizmos()
	{
		if (box == null) {
			box = GetComponent<BoxCollider>();
		}
		if (box != null) {
			// Drawing with this matrix places box.center and box.size, which are in local space,
			// at the object's position, rotation and scale.
			Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position,transform.rotation,transform.localScale);
			Gizmos.matrix = rotationMatrix;

			Gizmos.color = new Color(0.05490196f,0.69803923f,0.9098039f,0.5f);
			Gizmos.DrawCube(box.center,box.size);
			Gizmos.color = Color.black;
			Gizmos.DrawWireCube(box.center,box.size);
		}
	}

	void OnDrawGizmosSelected()
	{
		if (box == null) {
			box = GetComponent<BoxCollider>();
		}
		if (box != null) {
			Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position,transform.rotation,transform.localScale);
			Gizmos.matrix = rotationMatrix;
			
			Gizmos.color = new Color(0,1.0f,0.03137255f,0.75f);
			Gizmos.DrawCube(box.center,box.size);
			Gizmos.color = Color.black;
			Gizmos.DrawWireCube(box.center,box.size);
		}
	}
	#endregion
}
