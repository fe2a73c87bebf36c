/*
 * Fills the mission side panel from the active mission and keeps map icons lined up with the map
 * camera. OnEnable shows the mission's image, title, description, rewards and objective toggles,
 * then builds spawn point and terminal icons when map features are on; OnDisable destroys
 * everything built and empties the lists, so each enable starts from an empty panel. LateUpdate
 * moves each icon to its world point's place on screen every frame while needsUpdate is set. Icons
 * and their world points sit in parallel lists, paired by index. Awake must run first, as it finds
 * the map camera, the canvas and the award widgets that later steps use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailsSideBar : MonoBehaviour
{
	/// <summary>
	/// Forced to false in Awake for any game type other than single player, which skips the award
	/// widgets, spawn icons and terminal icons.
	/// </summary>
	public bool shouldShowMapStuff = true;
	public Image topImage;
	public Text titleText;
	public Text descriptionText;
		
	public Transform mainObjectivesGroup;
	public GameObject mainObjectivePrefab;
	public Transform optionalObjectivesGroup;
	public GameObject optionalObjectivePrefab;
	
	public GameObject spawnPointPrefab;
	public GameObject missionSpawnPointPrefab;
	
	public Transform awardsGroup;
	public Transform spawnPointGroup;
	public GameObject terminalIconPrefab;
	public Transform terminalIconGroup;

	public Button restartButton;
	public Button cancelButton;

	/// <summary>
	/// Index i here pairs with worldSpawnPoints[i], because showSpawnLocations adds one icon per
	/// spawn point in the same order.
	/// </summary>
	[HideInInspector] public List<GameObject> spawnPointObjects = new List<GameObject> ();
	[HideInInspector] public List<GameObject> terminalIconObjects = new List<GameObject> ();
	/// <summary>
	/// Holds only active terminals and pairs by index with terminalIconObjects, since
	/// showTerminalLocations adds to both lists in the same step.
	/// </summary>
	[HideInInspector] public List<TerminalColliderScript> worldTerminalPoints = new List<TerminalColliderScript> ();
	[HideInInspector] public PLUI_MenuController teleportMenuController;

	Text yenNumber;
	Text RPNumber;
	
	Transform ninjaItem;
	Transform roninItem;
	Transform roninjaItem;
	
	Animator ninjaItemAnim;
	Animator roninItemAnim;
	Animator roninjaItemAnim;
	
	/// <summary>
	/// One-shot flag: the next setDetailsFromMission fires the parent animator's "newMission"
	/// trigger and then clears it.
	/// </summary>
	[HideInInspector] public bool showMissionAccepted;
	
	[HideInInspector] public bool needsUpdate;
	[HideInInspector] public SpawnPoint[] worldSpawnPoints;
	[HideInInspector] public Camera mapCam;
	[HideInInspector] public RectTransform canvasRect;
	
	/// <summary>
	/// Gets the map camera under innerMapPivot/MapCamera and the canvas from this object's
	/// grandparent; the icon maths in LateUpdate and both show methods needs both of them.
	/// </summary>
	void Awake ()
	{

		GameObject mapPivot = GameObject.Find ("innerMapPivot");
		
		if (mapPivot != null) {
			Transform mapCamTransform = mapPivot.transform.Find ("MapCamera");
			
			if (mapCamTransform != null) {
				mapCam = mapCamTransform.GetComponent<Camera> ();
			}
		}
		
		canvasRect = transform.parent.parent.GetComponent <RectTransform> ();
		
		if (ApplicationModel.gameType != GameType.singlePlayer) {
			shouldShowMapStuff = false;
		}
		
		// The award texts and item animators are looked up only when map features are on, so
		// setDetailsFromMission reads them only under the same flag.
		if (shouldShowMapStuff) {
			yenNumber = awardsGroup.FindChild ("AwardsLayout/YenNumber").GetComponent<Text> ();
			RPNumber = awardsGroup.FindChild ("AwardsLayout/RPNumber").GetComponent<Text> ();
			
			
			ninjaItem = awardsGroup.FindChild ("Item_Ninja");
			roninItem = awardsGroup.FindChild ("Item_Ronin");
			roninjaItem = awardsGroup.FindChild ("Item_Roninja");
			
			ninjaItemAnim = ninjaItem.GetComponent<Animator> ();
			roninItemAnim = roninItem.GetComponent<Animator> ();
			roninjaItemAnim = roninjaItem.GetComponent<Animator> ();
		}				
		
		if (spawnPointGroup != null) {
			teleportMenuController = spawnPointGroup.GetComponent<PLUI_MenuController> ();
		}
	}
	
	void OnEnable ()
	{
		if (MissionManager.activeMissionDetails != null) {
			setDetailsFromMission (MissionManager.activeMissionDetails);

			// Restart and cancel follow the mission's flag; if there is no active mission, both
			// buttons keep whatever state they had.
			if (MissionManager.activeMissionDetails.shouldPreventCancelAndRestart){
				this.restartButton.interactable = false;
				this.cancelButton.interactable = false;
			} else {
				this.restartButton.interactable = true;
				this.cancelButton.interactable = true;
			}
		}
		
		if (shouldShowMapStuff) {
			showSpawnLocations ();
			
			showTerminalLocations ();
			
			// Turned on only after both icon lists exist, so LateUpdate has icons to move.
			needsUpdate = true;
		}
	}

	/// <summary>
	/// Tears down every UI object made since the last enable, so a new OnEnable does not add
	/// copies.
	/// </summary>
	void OnDisable ()
	{
		// destroy all the listed items
		
		foreach (Transform objectiveTog in mainObjectivesGroup) {
			Destroy (objectiveTog.gameObject);
		}
		
		foreach (Transform objectiveTog in optionalObjectivesGroup) {
			Destroy (objectiveTog.gameObject);
		}
		
		foreach (GameObject spawnPoint in spawnPointObjects) {
			Destroy (spawnPoint);
		}
		
		foreach (GameObject terminalIcon in terminalIconObjects) {
			Destroy (terminalIcon);
		}
		worldTerminalPoints.Clear ();
		spawnPointObjects.Clear ();
		terminalIconObjects.Clear ();
		// Stops LateUpdate from reading the lists, which are now empty.
		needsUpdate = false;
	}
	
	void LateUpdate ()
	{
		// Icons are moved in LateUpdate so they use the map camera's position after this frame's
		// Update calls have moved it.
		if (needsUpdate) {
			// update the position of each spawn point icon in line with the position of the map
			for (int i = 0; i < (spawnPointObjects.Count); i++) {
				
				Vector2 viewportPosition = mapCam.WorldToViewportPoint (worldSpawnPoints [i].worldPosition);
				// Viewport coordinates run 0 to 1; scaling them by the canvas size and subtracting
				// half of it gives an offset from the canvas centre. On a 1920x1080 canvas,
				// viewport (0.25, 0.5) becomes (480 − 960, 540 − 540) = (−480, 0).
				Vector2 RectPos = new Vector2 (viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
				
				spawnPointObjects [i].GetComponent<RectTransform> ().anchoredPosition = RectPos;
			}
			
			for (int i = 0; i < (worldTerminalPoints.Count); i++) {
				
				Vector2 viewportPosition = mapCam.WorldToViewportPoint (worldTerminalPoints [i].worldPosition);
				Vector2 RectPos = new Vector2 (viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
				
				terminalIconObjects [i].GetComponent<RectTransform> ().anchoredPosition = RectPos;
			}
		}
	}
	
	/// <summary>
	/// Makes one button per spawn point, places it on the map and hands the button nearest the
	/// player to MapCameraController to select. It does nothing unless a SpawnPointController and a
	/// spawnPointGroup are present.
	/// </summary>
	public void showSpawnLocations ()
	{
		if (SpawnPointController.controller != null && spawnPointGroup != null) {
			this.worldSpawnPoints = SpawnPointController.controller.spawnPointObjects ();
			
			GameObject objectToSelect = null;
			// −99 means nothing has been picked yet; a real distance is never negative, so the
			// first point always takes its place.
			float distanceToSelect = -99f;
			
			foreach (SpawnPoint point in this.worldSpawnPoints) {
				Vector2 viewportPosition = mapCam.WorldToViewportPoint (point.worldPosition);
				Vector2 RectPos = new Vector2 (viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
				
				GameObject newObj = Instantiate (spawnPointPrefab, Vector3.zero, Quaternion.identity, spawnPointGroup) as GameObject;

				// Spawn points inside the civilian box are shown but cannot be clicked while some
				// civilians are hidden.
				if (CivilianRegister.shared.someCivsHidden && CivilianRegister.shared.boxBounds.Contains(point.worldPosition)) {
					newObj.GetComponent<Button> ().interactable = false;
				}

				SpawnPointMapButton spawnButton = newObj.GetComponent<SpawnPointMapButton> ();
				spawnButton.spawnPoint = point;
				
				newObj.transform.localScale = new Vector3 (1f, 1f, 1f);
				
				// Moving the icon to the first sibling place draws it beneath the icons already
				// there.
				newObj.transform.SetSiblingIndex (0);
				
				newObj.GetComponent<RectTransform> ().anchoredPosition = RectPos;
				
				spawnPointObjects.Add (newObj);
				
				float distanceToPlayer = Vector3.Distance (PlayerMovement.current.transform.position, point.worldPosition);
				
				// A strict "greater than" keeps the earlier point when two distances are equal.
				if (distanceToSelect == -99f || distanceToSelect > distanceToPlayer) {
					distanceToSelect = distanceToPlayer;
					objectToSelect = newObj;
				}
			}
			
			if (objectToSelect != null) {
				MapCameraController.controller.objToSelect = objectToSelect;
			}
		}
	}
	
	/// <summary>
	/// Adds an icon for each active terminal, showing its completion percent and whether it has
	/// missions available. Inactive terminals get neither an icon nor a place in
	/// worldTerminalPoints.
	/// </summary>
	public void showTerminalLocations ()
	{
		if (TerminalController.controller != null && terminalIconGroup != null) {
			
			TerminalColliderScript[] terminalKeys = TerminalController.controller.allTerminalScripts ();
			
			foreach (TerminalColliderScript terminalKey in terminalKeys) {
				
				if (terminalKey.terminalActive) {
					
					worldTerminalPoints.Add (terminalKey);
					
					Vector2 viewportPosition = mapCam.WorldToViewportPoint (terminalKey.worldPosition);
					Vector2 RectPos = new Vector2 (viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
					
					GameObject newObj = Instantiate (terminalIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
					
					// The animator shows "complete" only when the rounded percent is exactly 100.
					int completion = MissionManager.manager.getRoundedPercentageCompletedForTerminal ((int)terminalKey.terminalId);
					
					bool hasAvailableMissions = (MissionManager.manager.getNumberOfAvailableTerminalMissionsForTerminalId ((int)terminalKey.terminalId) > 0);
					
					Animator terminalIconAnimator = newObj.GetComponent<Animator> ();
					terminalIconAnimator.SetBool ("isComplete", completion == 100);
					terminalIconAnimator.SetBool ("hasAvailableMissions", hasAvailableMissions);
					((Transform)newObj.transform.Find ("CompletionText")).GetComponent<Text> ().text = completion.ToString () + "%";
					
					// The icon is made without a parent and attached only here, so its scale is
					// set to 1 on the next line.
					newObj.transform.SetParent (terminalIconGroup);
					
					newObj.transform.localScale = new Vector3 (1f, 1f, 1f);
					
					newObj.transform.SetSiblingIndex (0);
					
					newObj.GetComponent<RectTransform> ().anchoredPosition = RectPos;
					
					terminalIconObjects.Add (newObj);
				}
			}
		}
	}
	
	// this will adjust an existing details bar with the new values from the missionDetails.
	public void setDetailsFromMission (MissionDetails mission)
	{
		// The parent animator gets the trigger before any content changes, and the flag is cleared
		// so a later call does not play it again.
		if (showMissionAccepted) {
			transform.parent.GetComponent<Animator> ().SetTrigger ("newMission");
			showMissionAccepted = false;
		}
		
		topImage.sprite = mission.missionImage;
		
		titleText.text = mission.getLocalisedMissionName ();
		
		string newDesc = mission.getLocalisedMissionDesc ();
		
		// Turns the two characters backslash and n in the localised text into a real line break.
		newDesc = newDesc.Replace ("\\n", "\n");
		
		descriptionText.text = newDesc;
		
		if (shouldShowMapStuff) {
			yenNumber.text = "" + mission.reward;
			RPNumber.text = "" + mission.reputationEarned;
			
			// Each item is shown only when the mission can award it, and the combined item only
			// when both can be earned. Each shown item's animator gets that award's completion
			// state from MissionManager.
			if (mission.canGetRonin || mission.canGetNinja) {
				
				if (mission.canGetNinja && mission.canGetRonin) {
					ninjaItem.gameObject.SetActive (true);
					roninItem.gameObject.SetActive (true);
					roninjaItem.gameObject.SetActive (true);
					
					ninjaItemAnim.SetBool ("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad (mission.missionId));
					roninItemAnim.SetBool ("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined (mission.missionId));
					roninjaItemAnim.SetBool ("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRoninjad (mission.missionId));
				} else if (mission.canGetNinja) {
					ninjaItem.gameObject.SetActive (true);
					roninItem.gameObject.SetActive (false);
					roninjaItem.gameObject.SetActive (false);
					
					ninjaItemAnim.SetBool ("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsNinjad (mission.missionId));
				} else if (mission.canGetRonin) {
					ninjaItem.gameObject.SetActive (false);
					roninItem.gameObject.SetActive (true);
					roninjaItem.gameObject.SetActive (false);
					
					roninItemAnim.SetBool ("roninjaItemComplete", MissionManager.manager.checkIfMissionWithIdIsRonined (mission.missionId));
				}
			} else {
				ninjaItem.gameObject.SetActive (false);
				roninItem.gameObject.SetActive (false);
				roninjaItem.gameObject.SetActive (false);
			}
		}

		// New toggles are added under the group and never replace old ones; clearing them relies
		// on OnDisable.
		foreach (MissionObjective objective in mission.primaryObjectives) {
			GameObject newObjectiveTog = Instantiate (mainObjectivePrefab, Vector2.zero, Quaternion.identity) as GameObject;
			newObjectiveTog.transform.SetParent (mainObjectivesGroup, false);
			
			newObjectiveTog.transform.localScale = new Vector3 (1f, 1f, 1f);
			
			setObjectiveToggleStateForObjective (newObjectiveTog, objective, false, mission.isStory, objective.objectiveId);
		}
		
		foreach (MissionObjective objective in mission.optionalObjectives) {
			GameObject newObjectiveTog = Instantiate (mainObjectivePrefab, Vector2.zero, Quaternion.identity) as GameObject;
			newObjectiveTog.transform.SetParent (optionalObjectivesGroup, false);
			
			newObjectiveTog.transform.localScale = new Vector3 (1f, 1f, 1f);
			
			// Optional objective IDs seem to follow the primary ones, so subtracting the primary
			// count numbers them from the start of their own list. With 3 primary objectives, an
			// optional objective with ID 4 gets the icon value 1.
			setObjectiveToggleStateForObjective (newObjectiveTog, objective, true, mission.isStory, objective.objectiveId - mission.primaryObjectives.Length);
		}
	}
	
	/// <summary>
	/// Sets a toggle's look from the objective's state, then drives its icon animator with the
	/// flags, IDs and marker type, and writes the localised objective name.
	/// </summary>
	public void setObjectiveToggleStateForObjective (GameObject tog, MissionObjective obj, bool optional, bool isStory, float objId)
	{
		Animator togAnim = tog.GetComponent<Animator> ();
		
		Animator iconAnimator = ((Transform)tog.transform.FindChild ("IconWrapper")).GetComponent<Animator> ();
		
		
		switch (obj.objectiveState) {
		case ObjectiveState.undiscovered:
			// Unity's Destroy takes effect at the end of the frame, so the animator and text calls
			// below still reach the toggle before it goes.
			Destroy (tog);
			break;
		case ObjectiveState.notStarted:
			tog.GetComponent<Animator> ().SetTrigger ("disabled");
			break;
		case ObjectiveState.inProgress: 
			tog.GetComponent<Animator> ().SetTrigger ("available");
			break;
		case ObjectiveState.complete: 
			tog.GetComponent<Animator> ().SetTrigger ("completed");
			break;
		case ObjectiveState.failed: 
			tog.GetComponent<Animator> ().SetTrigger ("disabled");
			break;
		}
		
// this needs to happen first because the animator will still try to trigger the first available trigger instead of ignoring the parameters that aren't set.
		iconAnimator.SetBool ("isOptional", optional);
		iconAnimator.SetBool ("isSideMission", !isStory);
		iconAnimator.SetFloat ("objectiveID", objId);
		iconAnimator.SetFloat ("speakerID", (float)obj.speakerId);
		iconAnimator.SetBool ("isSideBar", true);
		
		ObjectiveMarkerType mType = obj.markerType;
		
		switch (mType) {
		case ObjectiveMarkerType.standard:
			iconAnimator.SetTrigger ("isStandardObjective");
			break;
		case ObjectiveMarkerType.speaker: 
			// Speaker markers set both a bool and a trigger with the same name; other marker types
			// fire only their trigger.
			iconAnimator.SetBool ("isSpeaker", true);
			iconAnimator.SetTrigger ("isSpeaker");
			break;
		case ObjectiveMarkerType.target: 
			iconAnimator.SetTrigger ("isTarget");
			break;
		case ObjectiveMarkerType.search: 
			iconAnimator.SetTrigger ("isSearch");
			break;
		case ObjectiveMarkerType.timed: 
			iconAnimator.SetTrigger ("isTimed");
			break;
		case ObjectiveMarkerType.cashIn:
			iconAnimator.SetTrigger ("isCashIn");
			break;
		}

		tog.transform.Find ("IconWrapper/ObjectiveText").GetComponent <Text> ().text = obj.getLocalisedObjectiveName ();
	}
}
