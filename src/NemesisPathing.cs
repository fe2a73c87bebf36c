using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A nemesis's movement, on his Armature. Engaging, a melee nemesis runs at his target; the others
/// keep to shooting range, and with shouldStayInCoverZones they move only between their cover zones,
/// to the one nearest the target. While behaviourLock is set (a mission holds him) he does nothing.
/// </summary>
public class NemesisPathing : MonoBehaviour {

	public NemesisType type;
	public float walkSpeed = 2f;
	public float runSpeed = 6f;
	public float shootingRange = 15f;

	[HideInInspector] public GameObject target;
	[HideInInspector] public List<GameObject> coverZones = new List<GameObject> ();
	[HideInInspector] public bool shouldStayInCoverZones;
	[HideInInspector] public bool behaviourLock;
	[HideInInspector] public bool isRagdolling;
	[HideInInspector] public NemesisBehaviour currentBehaviour = NemesisBehaviour.waiting;

	private NavMeshAgent agent;
	private Vector3 lastDestination;
	private NemesisBallistics ballistics;
	private NemesisSync sync;

	void Awake(){
		agent = GetComponent<NavMeshAgent> ();
		ballistics = GetComponent<NemesisBallistics> ();
		if (transform.parent != null) {
			sync = transform.parent.GetComponent<NemesisSync> ();
		}
	}

	/// <summary>Once his target is set: the weapon of his type, his run speed, and into the fight.</summary>
	public void postInit(){
		if (sync) {
			sync.SetChangeToWeapon ((int)type);
		}
		if (agent) {
			agent.speed = runSpeed;
		}
		if (ballistics && target) {
			ballistics.target = target;
			ballistics.tryAddEnemyToList (target);
		}
		setBehaviour (NemesisBehaviour.engaging);
	}

	public void setBehaviour(NemesisBehaviour newBehaviour){
		if (isRagdolling && newBehaviour != NemesisBehaviour.dead) {
			return;
		}
		currentBehaviour = newBehaviour;
		if (ballistics) {
			ballistics.isHunting = (newBehaviour == NemesisBehaviour.engaging);
		}
	}

	void Update(){
		if (behaviourLock || isRagdolling || GamePauseController.paused || currentBehaviour != NemesisBehaviour.engaging) {
			return;
		}
		if (target == null || agent == null || !agent.enabled || !agent.isOnNavMesh) {
			return;
		}
		Vector3 destination = findPosition ();
		if (!agent.hasPath || (lastDestination - destination).magnitude > 0.5f) {
			lastDestination = destination;
			agent.SetDestination (destination);
		}
	}

	Vector3 findPosition(){
		Vector3 targetPos = target.transform.position;
		if (type == NemesisType.melee) {
			return targetPos;
		}
		if (shouldStayInCoverZones && coverZones.Count > 0) {
			GameObject best = null;
			for (int i = 0; i < coverZones.Count; i++) {
				if (coverZones [i] != null && (best == null || (coverZones [i].transform.position - targetPos).magnitude < (best.transform.position - targetPos).magnitude)) {
					best = coverZones [i];
				}
			}
			if (best != null) {
				return best.transform.position;
			}
		}
		if ((targetPos - transform.position).magnitude > shootingRange) {
			return targetPos;
		}
		return transform.position;
	}
}
