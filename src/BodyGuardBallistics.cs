using UnityEngine;

/// <summary>A guard's aim: besides hunting, his target (the one he escorts) can send him to search a place or charge.</summary>
public class BodyGuardBallistics : AgentEnforcerBallistics {

	[HideInInspector] public BodyGuardPathing bodyPathing;
	[HideInInspector] public TargetPathing bodyGBossTargetPathing;
	[HideInInspector] public bool hasBeenToldToSearchByTarget;
	[HideInInspector] public Vector3 searchPosition;

	public override void Awake(){
		base.Awake ();
		bodyPathing = GetComponent<BodyGuardPathing> ();
	}

	/// <summary>Sent by the target to look around a place where trouble was heard.</summary>
	public void searchAtPosition(Vector3 position){
		hasBeenToldToSearchByTarget = true;
		isSearching = true;
		searchPosition = position;
		if (bodyPathing && bodyPathing.agent && bodyPathing.agent.enabled && bodyPathing.agent.isOnNavMesh) {
			bodyPathing.agent.SetDestination (position);
		}
	}

	/// <summary>Charges straight at the place of the threat.</summary>
	public void engageTargettingPathing(Vector3 threatPosition){
		if (bodyPathing && bodyPathing.agent && bodyPathing.agent.enabled && bodyPathing.agent.isOnNavMesh) {
			bodyPathing.agent.speed = bodyPathing.runSpeed;
			bodyPathing.agent.SetDestination (threatPosition);
		}
	}
}
