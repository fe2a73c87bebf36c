using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A post held by a group of guards (its children). It is cleared when the last of them is down,
/// which GuardPostManager records. A gang of another faction coming near gets attacked by them.
/// </summary>
public class GuardPost : MonoBehaviour {

	public int guardPostId;
	public Faction faction;

	[HideInInspector] public GuardPostState state = GuardPostState.fresh;
	[HideInInspector] public List<GameObject> guardsRemaining = new List<GameObject> ();
	[HideInInspector] public List<BodyGuardPathing> guards = new List<BodyGuardPathing> ();

	void Awake(){
		foreach (BodyGuardPathing guard in GetComponentsInChildren<BodyGuardPathing> (true)) {
			guard.guardPost = this;
			guards.Add (guard);
			guardsRemaining.Add (guard.transform.parent != null ? guard.transform.parent.gameObject : guard.gameObject);
		}
		foreach (GangThreatBubble bubble in GetComponentsInChildren<GangThreatBubble> (true)) {
			bubble.parentPost = this;
		}
	}

	/// <summary>root: the guard's root object (the parent of his Armature).</summary>
	public void setGuardAsCleared(GameObject root){
		if (!guardsRemaining.Remove (root) || state == GuardPostState.cleared) {
			return;
		}
		if (guardsRemaining.Count == 0) {
			state = GuardPostState.cleared;
			if (GuardPostManager.manager != null) {
				GuardPostManager.manager.guardPostCleared (this);
			}
		} else {
			state = GuardPostState.changed;
		}
	}

	public GameObject firstStandingGuard(){
		for (int i = 0; i < guards.Count; i++) {
			if (guards [i] != null && !guards [i].getIsRagdolling ()) {
				return guards [i].gameObject;
			}
		}
		return null;
	}

	/// <summary>A gang of another faction: every guard still standing turns on its leader.</summary>
	public void gangMet(GangGroup gang){
		if (gang.faction == faction || state == GuardPostState.cleared || gang.gangLeader == null) {
			return;
		}
		for (int i = 0; i < guards.Count; i++) {
			if (guards [i] != null && !guards [i].getIsRagdolling ()) {
				guards [i].protectFromDanger (gang.gangLeader, true);
			}
		}
	}
}
