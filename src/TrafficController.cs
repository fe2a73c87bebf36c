/*
 * Spawns animated vehicles along configured lines and shows or hides each line depending on which
 * traffic zone the player is in. Start publishes the singleton and spreads spawning over frames in
 * a coroutine. Zones later call playerEnteredZone, which toggles the animations and vehicles of
 * every line whose visibility from the new zone differs from its current state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class VehicleLine {

	public int maxVehiclesInLine;

	public Transform upperParent, lowerParent;

	public GameObject prefab;

	public AnimationClip clipToUse;

	public TrafficZone[] trafficZonesVisibleFrom;

	public bool isEnabled = true;

	public List<Animation> lineAnims = new List<Animation>();

	public List<GameObject> vehicles = new List<GameObject>();
}

public class TrafficController : MonoBehaviour {

	public static TrafficController shared;

	public VehicleLine[] vehicleLines;

	public GameObject[] vehiclePrefabs;

	public TrafficZone zonePlayersIn;

	// Use this for initialization
	void Start () {
		TrafficController.shared = this;
		StartCoroutine(initVehiclesAsync());
	}

	IEnumerator initVehiclesAsync () {
		for(int i = 0; i < vehicleLines.Length; ++i) {
			VehicleLine line = vehicleLines[i];

			if(line != null) {
				 // A line is visible only when the player's zone is in its list, and this also
				 // sets the line's initial enabled state.
				 bool canSeeFromZone = System.Array.IndexOf(line.trafficZonesVisibleFrom, zonePlayersIn) > -1;
				line.isEnabled = canSeeFromZone;
				if(line.maxVehiclesInLine > 0) {
					float interval = (line.clipToUse.length / (float)line.maxVehiclesInLine);

					float upperStart = 0f, lowerStart = 0f;
					// Upper lane speeds fall in 0.8 to 1.0 and lower lane speeds in 0.6 to 0.8.
					// They are picked once per line, so vehicles sharing a lane move at the same
					// speed and keep their spacing.
					float   upperSpeed = 0.8f + Random.Range(0f, 0.2f),
							lowerSpeed = 0.8f - Random.Range(0f, 0.2f);
					for(int j = 0; j < line.maxVehiclesInLine; ++j) {
						// Each vehicle picks a lane with even odds, so the two lanes rarely hold
						// equal counts.
						bool isInUpper = Random.value >= 0.5f;
						GameObject newLine = Instantiate(line.prefab, Vector3.zero, Quaternion.identity) as GameObject;
						newLine.transform.SetParent(isInUpper ? line.upperParent : line.lowerParent);
						Animation lineAnim = newLine.GetComponent<Animation>();
						if(lineAnim != null) {
							GameObject vehicle = Instantiate(vehiclePrefabs[Random.Range(0, vehiclePrefabs.Length)], Vector3.zero, Quaternion.identity) as GameObject;
							vehicle.transform.SetParent(newLine.transform);

							lineAnim.enabled = canSeeFromZone;
							vehicle.SetActive(canSeeFromZone);

							line.lineAnims.Add(lineAnim);
							line.vehicles.Add(vehicle);
							float randomMod = Random.Range(-1.2f, 1.2f);
							if(isInUpper) {
								lineAnim[line.clipToUse.name].speed = upperSpeed;
								lineAnim[line.clipToUse.name].time = upperStart;
								// Spacing splits the clip time still left among the vehicles yet
								// to spawn, plus jitter. With clip length 10, four vehicles, j 0
								// and start 0, the gap is 2.5 plus up to 1.2 either way, and the
								// next vehicle in this lane starts that much later.
								interval = ((line.clipToUse.length - upperStart) / (float)(line.maxVehiclesInLine - j)) + randomMod;
								upperStart += interval;

							} else {
								lineAnim[line.clipToUse.name].speed = lowerSpeed;
								lineAnim[line.clipToUse.name].time = lowerStart;
								interval = ((line.clipToUse.length - lowerStart) / (float)(line.maxVehiclesInLine - j)) + randomMod;
								lowerStart += interval;
							}
						}
						// Yields once per spawned vehicle so the work is spread over frames.
						yield return false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Disables animations and marks lines off but leaves the vehicle objects active.
	/// </summary>
	public void switchOffAllAnims() {
		for(int i = 0; i < vehicleLines.Length; ++i) {
			VehicleLine line = vehicleLines[i];
			if(line != null) {
				for(int j = 0; j < line.lineAnims.Count; ++j) {
					line.lineAnims[j].enabled = false;
				}
				line.isEnabled = false;
			}
		}
	}

	public void playerEnteredZone(TrafficZone zone) {
		// Re-entering the current zone does nothing.
		if(zone != null && zone != zonePlayersIn) {
			zonePlayersIn = zone;
			for(int i = 0; i < vehicleLines.Length; ++i) {

				VehicleLine line = vehicleLines[i];
				if(line != null) {
					bool  canSeeFromZone = System.Array.IndexOf(line.trafficZonesVisibleFrom, zonePlayersIn) > -1;

					// Only lines whose visibility changed are touched. lineAnims and vehicles are
					// filled together, so index j refers to the same vehicle in both lists.
					if(line.isEnabled != canSeeFromZone) {
						for(int j = 0; j < line.lineAnims.Count; ++j) {
							line.isEnabled = canSeeFromZone;
							line.lineAnims[j].enabled = canSeeFromZone;
							line.vehicles[j].SetActive(canSeeFromZone);
						}
					}
				}
			}
		}
	}
}
