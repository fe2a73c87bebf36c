using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A volume that shields agents from fire coming along fireDirection (agents use it while the threat
/// lies within their safety angle of it). Each agent in it is given a free edge point, if one is left.
/// </summary>
public class CoverZone : MonoBehaviour {

	public Vector3 fireDirection = Vector3.forward;
	public bool isCrouchCover;
	public CoverZoneEdgePoint[] edgePoints = new CoverZoneEdgePoint[0];
	[HideInInspector]
	public List<GameObject> agentsInCover = new List<GameObject> ();

	void Awake(){
		if (edgePoints.Length == 0) {
			edgePoints = GetComponentsInChildren<CoverZoneEdgePoint> ();
		}
	}

	public void addAgentIntoCover(GameObject agent){
		if (!agentsInCover.Contains (agent)) {
			agentsInCover.Add (agent);
		}
	}

	public void removeAgentFromCover(GameObject agent){
		agentsInCover.Remove (agent);
	}

	/// <summary>Empties the zone and frees every edge point.</summary>
	public void clearOutAllAgents(){
		agentsInCover.Clear ();
		for (int i = 0; i < edgePoints.Length; i++) {
			edgePoints [i].agentUsingPoint = null;
		}
	}

	/// <summary>The edge point the agent already holds, else the first free one (now his), else null.</summary>
	public GameObject getEdgePointForAgent(GameObject agent){
		for (int i = 0; i < edgePoints.Length; i++) {
			if (edgePoints [i].agentUsingPoint == agent) {
				return edgePoints [i].gameObject;
			}
		}
		for (int i = 0; i < edgePoints.Length; i++) {
			if (edgePoints [i].agentUsingPoint == null) {
				edgePoints [i].agentUsingPoint = agent;
				return edgePoints [i].gameObject;
			}
		}
		return null;
	}
}
