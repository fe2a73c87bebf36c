using UnityEngine;

/// <summary>
/// The level's spawn points (its SpawnPoint children): the player respawns at a random one or at the
/// one nearest to where he fell, and the map lists them. storedStartSpawn is the start position kept
/// in the save slot (zero when none), where the single-player level puts the player.
/// </summary>
public class SpawnPointController : MonoBehaviour {

	public static SpawnPointController controller;

	[HideInInspector]
	public Vector3 storedStartSpawn = Vector3.zero;

	private SpawnPoint[] spawnPoints;

	void Awake(){
		controller = this;
		spawnPoints = GetComponentsInChildren<SpawnPoint> ();
		if (GameSaveManager.Instance != null) {
			SpawnPointsStatus status = GameSaveManager.Instance.GetSpawnPointsStatus ();
			if (status != null) {
				storedStartSpawn = status.startSpawn;
			}
		}
	}

	public SpawnPoint[] spawnPointObjects(){
		return spawnPoints;
	}

	public SpawnPoint getRandomSpawnPoint(){
		return spawnPoints.Length == 0 ? null : spawnPoints [Random.Range (0, spawnPoints.Length)];
	}

	public SpawnPoint getSpawnPointClosestToPosition(Vector3 position){
		SpawnPoint closest = null;
		for (int i = 0; i < spawnPoints.Length; i++) {
			if (closest == null || (spawnPoints [i].worldPosition - position).magnitude < (closest.worldPosition - position).magnitude) {
				closest = spawnPoints [i];
			}
		}
		return closest;
	}
}
