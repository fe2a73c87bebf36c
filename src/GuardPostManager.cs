using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps which guard posts of the level have been cleared, in the save. A post cleared in an
/// earlier session does not come back.
/// </summary>
public class GuardPostManager : MonoBehaviour {

	public static GuardPostManager manager;

	public GuardPost[] startingGuardPosts = new GuardPost[0];
	[HideInInspector] public List<int> clearedGuardPostIds = new List<int> ();

	void Awake(){
		manager = this;
	}

	void Start(){
		GuardPostManagerStatus status = GameSaveManager.Instance.GetGuardPostManagerStatus ();
		if (status != null) {
			clearedGuardPostIds = new List<int> (status.clearedPostIds);
		}
		for (int i = 0; i < startingGuardPosts.Length; i++) {
			if (clearedGuardPostIds.Contains (startingGuardPosts [i].guardPostId)) {
				startingGuardPosts [i].state = GuardPostState.cleared;
				startingGuardPosts [i].gameObject.SetActive (false);
			}
		}
	}

	public void guardPostCleared(GuardPost post){
		if (clearedGuardPostIds.Contains (post.guardPostId)) {
			return;
		}
		clearedGuardPostIds.Add (post.guardPostId);
		GuardPostManagerStatus status = new GuardPostManagerStatus ();
		status.clearedPostIds = clearedGuardPostIds.ToArray ();
		GameSaveManager.Instance.SetGuardPostManagerStatus (status);
		if (GameProgressHandler.shared != null) {
			GameProgressHandler.shared.updateCompletionState (false, false, false, true);
		}
	}
}
