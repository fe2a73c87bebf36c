using System.Collections.Generic;
using UnityEngine;

/// <summary>The civilian waypoints of the level by area (the open city is area 0), to pick a random one from.</summary>
public class WayPointRegistry : MonoBehaviour {

	public static WayPointRegistry registry;

	private Dictionary<int, List<Transform>> wayPointsByArea;

	void Awake(){
		registry = this;
	}

	void collectWayPoints(){
		wayPointsByArea = new Dictionary<int, List<Transform>> ();
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag ("CivilianWaypoint")) {
			CivilianWaypoint wayPoint = obj.GetComponent<CivilianWaypoint> ();
			if (wayPoint == null) {
				continue;
			}
			int area = wayPoint.inClosedArea ? wayPoint.areaId : 0;
			if (!wayPointsByArea.ContainsKey (area)) {
				wayPointsByArea [area] = new List<Transform> ();
			}
			wayPointsByArea [area].Add (obj.transform);
		}
	}

	/// <summary>Null when the area has no waypoint.</summary>
	public Transform getRandomWayPointForArea(int areaId){
		if (wayPointsByArea == null) {
			collectWayPoints ();
		}
		List<Transform> wayPoints;
		if (!wayPointsByArea.TryGetValue (areaId, out wayPoints) || wayPoints.Count == 0) {
			return null;
		}
		return wayPoints [Random.Range (0, wayPoints.Count)];
	}
}
