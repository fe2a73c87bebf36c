/*
 * Keeps one drop ship ready, then positions and loads it on request. In a server game, start-up
 * spawns the ship high above the scene with a random heading and caches its DropShipScript and
 * Animator. Calls can then move it, copy the drop settings onto that script and trigger its
 * fly-in, or trigger its hide animation.
 */
using UnityEngine;
using UnityEngine.Networking;

//Warning: This class handles setting up the drop ship in a networked game. Only works in single player currently

public class DropShipManager : MonoBehaviour {

	public static DropShipManager manager;
	public GameObject dropShipPrefab;
	[HideInInspector] public GameObject currentShipContainer;
	[HideInInspector] public DropShipScript currentShip;
	public Animator currentShipAnim;
	// Use this for initialization
	void Awake() {
		manager = this;
	}

	void Start () {
		if (ApplicationModel.gameType == GameType.server) {
			// Build a clone of the Drop Ship, and Network Spawn it
			currentShipContainer = Instantiate (dropShipPrefab, new Vector3 (0, 1000, 0), Quaternion.Euler (new Vector3 (0, Random.Range (0, 360), 0))) as GameObject;
			NetworkServer.Spawn (currentShipContainer);
			currentShip = currentShipContainer.transform.FindChild ("EnforcerDropShip").GetComponent<DropShipScript> ();
			currentShipAnim = currentShip.GetComponent<Animator> ();
		}
	}

	public void spawnDropShipAtPosition(Vector3 pos, DropshipConfig config, GameObject initTarget, string[] weaponCollection, GroupTactics tactics, int numberOfShields, int numberOfLogicMinis) {
		NavMeshHit hit;
		// Snaps the target to the nearest nav mesh point within 40 units in the Medium or Large
		// areas; with no hit the original position is kept.
		if (NavMesh.SamplePosition (pos, out hit, 40, (1 << NavMesh.GetNavMeshLayerFromName ("Medium")) | (1 << NavMesh.GetNavMeshLayerFromName ("Large")))) {
			pos = hit.position;
		}
		// Requires Start to have run as server, as the container is only created there.
		currentShipContainer.transform.position = pos;

		currentShip.dropConfiguration = config;
		currentShip.weaponsToGiveThem = weaponCollection;
		currentShip.initialTarget = initTarget;
		currentShip.tactics = tactics;
		currentShip.numberOfShields = numberOfShields;
		currentShip.numberOfLogicMinis = numberOfLogicMinis;

		currentShipAnim.SetTrigger ("eDrop_tutorial_FlyIn");
	}

	public void clearOutCurrentShip() {
		if (currentShipAnim != null) {
			currentShipAnim.SetTrigger ("eDrop_tutorial_hide");
		}
	}
}
