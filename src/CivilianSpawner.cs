using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place civilians appear and leave from (tagged AgentSpawner). CivilianRegister counts the
/// civilian slots using it; with shouldStopAtMax no more than maxAgentsToSpawn use it at once. Its
/// FactionDetails dresses the civilians it spawns (Civilian for ordinary people).
/// </summary>
public class CivilianSpawner : MonoBehaviour {

	public bool inClosedArea;
	public int areaId;
	public bool shouldStopAtMax;
	public int maxAgentsToSpawn = 5;

	[HideInInspector] public FactionDetails faction;
	[HideInInspector] public List<CivSphereDetails> civSpheresUsingSpawner = new List<CivSphereDetails> ();
	[HideInInspector] public List<AgentPathing> civiliansUsingSpawner = new List<AgentPathing> ();

	void Awake(){
		faction = GetComponent<FactionDetails> ();
	}
}
