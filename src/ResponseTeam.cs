using UnityEngine;

/// <summary>
/// Added by DropShipScript to the leader of the enforcers it drops. When the team has landed it
/// becomes the wanted system's current response team, and it reports when all of it is down.
/// </summary>
public class ResponseTeam : MonoBehaviour {

	public TargetPathing leader;

	private bool initialised;

	/// <summary>Called by each guard as it lands; the first call starts the team.</summary>
	public void initGuards(){
		if (initialised) {
			return;
		}
		initialised = true;
		if (WantedSystem.shared != null && WantedSystem.shared.currentResponseTeam == null) {
			WantedSystem.shared.currentResponseTeam = this;
		}
		InvokeRepeating ("checkIfTeamKilled", 1f, 1f);
	}

	void checkIfTeamKilled(){
		for (int i = 0; i < leader.guardScripts.Count; i++) {
			if (leader.guardScripts [i] != null && !leader.guardScripts [i].getIsRagdolling ()) {
				return;
			}
		}
		CancelInvoke ("checkIfTeamKilled");
		if (WantedSystem.shared != null) {
			WantedSystem.shared.responseTeamKilled (this);
		}
	}

	/// <summary>Removes every member of the team from the world.</summary>
	public void destroyResponseTeam(){
		CancelInvoke ("checkIfTeamKilled");
		if (leader != null) {
			for (int i = 0; i < leader.guardScripts.Count; i++) {
				if (leader.guardScripts [i] != null && leader.guardScripts [i].transform.parent != null) {
					Destroy (leader.guardScripts [i].transform.parent.gameObject);
				}
			}
		}
		Destroy (transform.parent != null ? transform.parent.gameObject : gameObject);
	}
}
