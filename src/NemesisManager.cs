using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>Spawns the named nemeses that missions send after a target.</summary>
public class NemesisManager : MonoBehaviour {

	public static NemesisManager manager;

	public GameObject nemesisPrefab;

	private List<GameObject> spawnedNemeses = new List<GameObject> ();

	void Awake(){
		manager = this;
	}

	/// <summary>
	/// A nemesis of the type at the position (on the NavMesh if one is near), after the target, moving
	/// among the cover zones given; he waits until the mission sets him engaging, and the music plays
	/// the nemesis cue. Returns his Armature.
	/// </summary>
	public GameObject spawnNemesisAtLocationWithTarget(NemesisType type, Vector3 position, GameObject target, List<GameObject> coverZones, string nemesisName, bool shouldStayDown){
		NavMeshHit hit;
		if (NavMesh.SamplePosition (position, out hit, 10f, -1)) {
			position = hit.position;
		}
		GameObject nemesis = Instantiate (nemesisPrefab, position, Quaternion.identity) as GameObject;
		spawnedNemeses.Add (nemesis);
		if (NetworkServer.active) {
			NetworkServer.Spawn (nemesis);
		}
		CharacterDetails details = nemesis.GetComponent<CharacterDetails> ();
		if (details) {
			details.charName = nemesisName;
		}
		GameObject armature = nemesis.transform.FindChild ("Armature").gameObject;
		NemesisPathing pathing = armature.GetComponent<NemesisPathing> ();
		pathing.type = type;
		pathing.target = target;
		pathing.coverZones = coverZones != null ? new List<GameObject> (coverZones) : new List<GameObject> ();
		armature.GetComponent<NemesisReactions> ().shouldStayDown = shouldStayDown;
		pathing.postInit ();
		pathing.setBehaviour (NemesisBehaviour.waiting);
		if (SoundLoopController.controller != null) {
			SoundLoopController.controller.nemesisSpawned ();
		}
		return armature;
	}

	/// <summary>Removes every nemesis spawned here that is still in the world.</summary>
	public void clearAllNemeses(){
		for (int i = 0; i < spawnedNemeses.Count; i++) {
			if (spawnedNemeses [i] != null) {
				Destroy (spawnedNemeses [i]);
			}
		}
		spawnedNemeses.Clear ();
	}
}
