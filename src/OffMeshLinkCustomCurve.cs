using UnityEngine;

/// <summary>On an off-mesh link: the curve profiles of the agent types that cross it in their own way.</summary>
public class OffMeshLinkCustomCurve : MonoBehaviour {

	public CurveProfile[] profiles = new CurveProfile[0];

	/// <summary>The profile for the agent type, or null when the link has none for it.</summary>
	public CurveProfile getCurveForType(OffMeshLinkAgentType type){
		for (int i = 0; i < profiles.Length; i++) {
			if (profiles [i] != null && profiles [i].agentType == type) {
				return profiles [i];
			}
		}
		return null;
	}
}
