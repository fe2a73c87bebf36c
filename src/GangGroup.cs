using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// A gang spawned by a gang spawner: its leader (whose TargetPathing spawns the members as children
/// of this object) and its guards. The gang is all dead when the leader and every guard are down.
/// Off screen it runs in simple mode (cheap movement, no fights with other gangs). Meeting another
/// faction's gang or guard post starts a fight.
/// </summary>
public class GangGroup : MonoBehaviour {

	public GameObject gangLeader;
	public GameObject cashPrefab;

	[HideInInspector] public Faction faction;
	[HideInInspector] public bool simpleMode;
	[HideInInspector] public bool shouldDropCash;
	[HideInInspector] public int cashToDrop;
	[HideInInspector] public int timesKilledPlayer;

	private TargetPathing leaderPathing;

	void Awake(){
		leaderPathing = gangLeader.GetComponent<TargetPathing> ();
		if (leaderPathing) {
			leaderPathing.myGang = this;
		}
		foreach (GangThreatBubble bubble in GetComponentsInChildren<GangThreatBubble> (true)) {
			bubble.parentGang = this;
		}
	}

	public bool allDead {
		get {
			if (leaderPathing == null || !leaderPathing.isRagdolling) {
				return false;
			}
			for (int i = 0; i < leaderPathing.guardScripts.Count; i++) {
				if (leaderPathing.guardScripts [i] != null && !leaderPathing.guardScripts [i].getIsRagdolling ()) {
					return false;
				}
			}
			return true;
		}
	}

	public void setSimpleMode(bool simple){
		simpleMode = simple;
		if (leaderPathing == null) {
			return;
		}
		for (int i = 0; i < leaderPathing.guardScripts.Count; i++) {
			leaderPathing.guardScripts [i].isSimple = simple;
		}
	}

	public void gangMet(GangGroup otherGang){
		if (otherGang.faction != faction && leaderPathing && !leaderPathing.isRagdolling) {
			leaderPathing.protectGangFromGang (gameObject, otherGang.gameObject);
		}
	}

	/// <summary>A guard post of another faction: the gang turns on the first of its guards still standing.</summary>
	public void guardPostMet(GuardPost post){
		if (post.faction == faction || leaderPathing == null || leaderPathing.isRagdolling) {
			return;
		}
		GameObject guard = post.firstStandingGuard ();
		if (guard != null) {
			leaderPathing.protectFromDanger (guard, true);
		}
	}

	/// <summary>Removes the gang after the delay; a killed gang first drops its cash where the leader lies.</summary>
	public void despawnGangGroup(float delay, bool wasKilled, UnityAction despawnedAction){
		if (wasKilled) {
			dropCash ();
		}
		StartCoroutine (despawnAfterDelay (delay, despawnedAction));
	}

	IEnumerator despawnAfterDelay(float delay, UnityAction despawnedAction){
		if (delay > 0f) {
			yield return new WaitForSeconds (delay);
		}
		destroyWholeGroup ();
		if (despawnedAction != null) {
			despawnedAction ();
		}
	}

	public void destroyWholeGroup(){
		if (NetworkServer.active) {
			NetworkServer.Destroy (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	void dropCash(){
		if (!shouldDropCash || cashPrefab == null || gangLeader == null) {
			return;
		}
		NavMeshHit hit;
		if (NavMesh.SamplePosition (gangLeader.transform.position, out hit, 30, -1)) {
			GameObject loot = Instantiate (cashPrefab, hit.position, Quaternion.identity) as GameObject;
			loot.transform.Find ("MoneyPickupCollider").GetComponent<MoneyPickup> ().amountOfMoneyToAdd = cashToDrop;
		}
	}
}
