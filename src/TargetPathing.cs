using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

/// <summary>
/// The one a group of guards protects (a gang leader, a mission target, a response team's leader),
/// on his Armature. On the server he spawns numberOfBodyGuards guards around himself with the set
/// weapons, clothing, aim and grenades; guards that take him as target register here and get their
/// index. A threat reported by him or any guard turns the whole group on it; once every threat is
/// down or gone the group calms down again.
/// </summary>
public class TargetPathing : MonoBehaviour {

	public GameObject bodyGuardPrefab;
	public int numberOfBodyGuards;
	public int minimumNumberOfGuardsInShield = 1;
	public float distance = 2f;
	public float runSpeed = 5f;
	public GroupTactics tactics;
	public bool associatedGuardsStartDrawn;

	[HideInInspector] public string clothingIdOfSpawnedBodyguards;
	[HideInInspector] public float accuracyOffsetOfSpawnedBodyguards;
	[HideInInspector] public int grenadeAmmoMaxForSpawnedBodyguards;
	[HideInInspector] public string[] possibleWeaponNamesForSpawnedBodyguards = new string[0];
	[HideInInspector] public RestrictedArea areaForBodyguardsToGuard;

	[HideInInspector] public List<BodyGuardPathing> guardScripts = new List<BodyGuardPathing> ();
	[HideInInspector] public List<GameObject> logicMinis = new List<GameObject> ();
	[HideInInspector] public List<GameObject> armaturesToTreatAsAllies = new List<GameObject> ();
	[HideInInspector] public GangGroup myGang;

	[HideInInspector] public MissionObjective killObjective;
	[HideInInspector] public MissionObjective locateObjective;
	[HideInInspector] public ClearObjective clearObjectiveObject;

	public UnityAction targetDiedEvent;
	public UnityAction protectFromPlayerEvent;

	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public bool isRagdolling;
	[HideInInspector] public bool isDisabled;
	[HideInInspector] public bool crouching;
	[HideInInspector] public bool isThreatened;
	[HideInInspector] public GameObject currentThreat;
	[HideInInspector] public GameObject playerFiringNearby;

	void Awake(){
		agent = GetComponent<NavMeshAgent> ();
	}

	void Start(){
		if (NetworkServer.active) {
			spawnBodyGuards ();
		}
		InvokeRepeating ("checkIfDangerPassed", 1f, 1f);
	}

	void OnDestroy(){
		CancelInvoke ("checkIfDangerPassed");
	}

	/// <summary>The guards stand evenly on a circle of radius distance around the target, facing as he does.</summary>
	void spawnBodyGuards(){
		if (bodyGuardPrefab == null) {
			return;
		}
		for (int i = 0; i < numberOfBodyGuards; i++) {
			float angle = (i + 1) * 2f * Mathf.PI / (numberOfBodyGuards + 1);
			Vector3 position = transform.position - distance * new Vector3 (Mathf.Sin (angle), 0f, Mathf.Cos (angle));
			GameObject guardObj = Instantiate (bodyGuardPrefab, position, transform.rotation) as GameObject;
			NetworkServer.Spawn (guardObj);
			if (myGang) {
				guardObj.transform.SetParent (myGang.transform);
			}
			Transform armature = guardObj.transform.FindChild ("Armature");
			if (armature == null) {
				continue;
			}
			BodyGuardPathing guard = armature.GetComponent<BodyGuardPathing> ();
			if (guard) {
				guard.target = gameObject;
			}
			WeaponInventory inventory = armature.GetComponent<WeaponInventory> ();
			if (inventory && possibleWeaponNamesForSpawnedBodyguards != null && possibleWeaponNamesForSpawnedBodyguards.Length > 0) {
				inventory.possibleWeaponNames = possibleWeaponNamesForSpawnedBodyguards;
			}
			ClothingInventory clothing = armature.GetComponent<ClothingInventory> ();
			if (clothing && !string.IsNullOrEmpty (clothingIdOfSpawnedBodyguards)) {
				clothing.materialsFolderSuffix = clothingIdOfSpawnedBodyguards;
			}
			AgentEnforcerBallistics ballistics = armature.GetComponent<AgentEnforcerBallistics> ();
			if (ballistics) {
				ballistics.accuracyOffset = accuracyOffsetOfSpawnedBodyguards;
				ballistics.grenadeAmmo = Random.Range (0, grenadeAmmoMaxForSpawnedBodyguards + 1);
			}
			FactionDetails faction = armature.GetComponent<FactionDetails> ();
			if (faction && myGang) {
				faction.faction = myGang.faction;
			}
		}
	}

	/// <summary>Registers a guard; index 0 is the target's own (his guard script, when he guards himself), so the others take ring slots from 1.</summary>
	public void addBodyGuardToOtherArray(BodyGuardPathing guard){
		if (guardScripts.Contains (guard)) {
			return;
		}
		if (guard.gameObject == gameObject) {
			guardScripts.Insert (0, guard);
		} else {
			guardScripts.Add (guard);
		}
		if (areaForBodyguardsToGuard) {
			guard.guardingArea = areaForBodyguardsToGuard;
		}
		reindexGuards ();
		if (isThreatened && currentThreat != null) {
			alertGuard (guard, currentThreat);
		}
	}

	void reindexGuards(){
		int first = guardScripts [0].gameObject == gameObject ? 0 : 1;
		for (int i = 0; i < guardScripts.Count; i++) {
			guardScripts [i].index = i + first;
			guardScripts [i].numberOfBodyGuards = guardScripts.Count + first;
		}
	}

	bool isAlly(GameObject obj){
		if (obj == null || obj == gameObject || armaturesToTreatAsAllies.Contains (obj) || logicMinis.Contains (obj)) {
			return true;
		}
		BodyGuardPathing guard = obj.GetComponent<BodyGuardPathing> ();
		return guard != null && guard.targetsPathing == this;
	}

	/// <summary>
	/// Turns the group on the threat. A group already fighting switches to a new threat only when
	/// overrideReaction is set. A player threat fires protectFromPlayerEvent the first time.
	/// </summary>
	public virtual void protectFromDanger(GameObject threat, bool overrideReaction){
		if (isRagdolling || isDisabled || isAlly (threat)) {
			return;
		}
		if (isThreatened && currentThreat != null && currentThreat != threat && !overrideReaction) {
			return;
		}
		bool firstTime = !isThreatened;
		isThreatened = true;
		currentThreat = threat;
		for (int i = 0; i < guardScripts.Count; i++) {
			alertGuard (guardScripts [i], threat);
		}
		if (firstTime && protectFromPlayerEvent != null && threat.GetComponent<PlayerMovement> () != null) {
			protectFromPlayerEvent ();
		}
	}

	/// <summary>Guards in the shield (the first by index) close around the target; the others go for the threat.</summary>
	void alertGuard(BodyGuardPathing guard, GameObject threat){
		if (guard.getIsRagdolling ()) {
			return;
		}
		guard.threatDetected = true;
		guard.knowWhereThreatIs = true;
		guard.targetNeedsShield = true;
		guard.bodyBallistics.hasBeenToldToSearchByTarget = false;
		guard.cover.threatPosition = threat.transform.position;
		guard.bodyBallistics.setHunting (threat);
		if (guard.index < guard.minimumNumberOfGuardsInShield + 1) {
			guard.behavior.setBehaviourState (GuardBehaviourState.engagingFromCover);
		} else {
			guard.moveUpOnEnemy ();
		}
	}

	/// <summary>Every guard still standing and not fighting goes to look around the position.</summary>
	public void setAllAgentsToSearch(Vector3 position, GameObject exceptAgent = null){
		for (int i = 0; i < guardScripts.Count; i++) {
			BodyGuardPathing guard = guardScripts [i];
			if (guard.gameObject == exceptAgent || guard.getIsRagdolling () || guard.threatDetected) {
				continue;
			}
			guard.behavior.setBehaviourState (GuardBehaviourState.searchingNoTarget);
			guard.emotions.setScanning ();
			guard.bodyBallistics.searchAtPosition (position);
		}
	}

	/// <summary>Someone shooting close by: every guard remembers him for a while.</summary>
	public void setPlayerFiringNearby(GameObject player){
		playerFiringNearby = player;
		for (int i = 0; i < guardScripts.Count; i++) {
			BodyGuardReactions reactions = guardScripts [i].bodyReactions;
			if (reactions && reactions.playerFiringNearby != player) {
				reactions.playerFiringNearby = player;
				reactions.startCountdownToForgetNearbyShots ();
			}
		}
	}

	/// <summary>An enemy of one of the group (a logic mini aggroed on a guard) becomes an enemy of all of them.</summary>
	public void tryAddEnemyToAllies(GameObject enemy){
		for (int i = 0; i < guardScripts.Count; i++) {
			if (!guardScripts [i].bodyBallistics.enemies.Contains (enemy)) {
				guardScripts [i].bodyBallistics.enemies.Add (enemy);
			}
		}
	}

	public void addLogicMini(GameObject logicMini){
		if (!logicMinis.Contains (logicMini)) {
			logicMinis.Add (logicMini);
		}
	}

	/// <summary>Two gangs meet: this one turns on the other's leader.</summary>
	public void protectGangFromGang(GameObject ownGang, GameObject enemyGang){
		GangGroup enemy = enemyGang.GetComponent<GangGroup> ();
		if (enemy && enemy.gangLeader) {
			protectFromDanger (enemy.gangLeader, true);
		}
	}

	/// <summary>A guard of the group died; the target's own death (his guard script) kills the target.</summary>
	public void bodyGuardDidDie(GameObject guardObj){
		if (guardObj == gameObject && !isRagdolling) {
			targetWasKilled ();
		}
	}

	public virtual void targetWasKilled(){
		isRagdolling = true;
		if (clearObjectiveObject) {
			clearObjectiveObject.setAgentAsCleared (transform.parent.gameObject);
		}
		if (targetDiedEvent != null) {
			targetDiedEvent ();
		}
	}

	/// <summary>A guard calmed down; when none is left fighting the target is out of danger.</summary>
	public void personalDangerPassed(){
		for (int i = 0; i < guardScripts.Count; i++) {
			if (guardScripts [i].threatDetected && !guardScripts [i].getIsRagdolling ()) {
				return;
			}
		}
		isThreatened = false;
		currentThreat = null;
	}

	/// <summary>The danger passes when the threat is gone or down; the guards then calm down.</summary>
	void checkIfDangerPassed(){
		if (!isThreatened || isRagdolling) {
			return;
		}
		if (currentThreat != null && currentThreat.activeInHierarchy && !threatIsDown (currentThreat)) {
			return;
		}
		List<BodyGuardPathing> guards = new List<BodyGuardPathing> (guardScripts);
		for (int i = 0; i < guards.Count; i++) {
			if (guards [i].threatDetected && !guards [i].getIsRagdolling ()) {
				guards [i].dangerPassed ();
			}
		}
		isThreatened = false;
		currentThreat = null;
	}

	static bool threatIsDown(GameObject threat){
		PlayerMovement player = threat.GetComponent<PlayerMovement> ();
		if (player) {
			return player.getIsRagdolling ();
		}
		AgentEnforcerPathing enforcer = threat.GetComponent<AgentEnforcerPathing> ();
		if (enforcer) {
			return enforcer.getIsRagdolling ();
		}
		TargetPathing target = threat.GetComponent<TargetPathing> ();
		return target != null && target.isRagdolling;
	}
}
