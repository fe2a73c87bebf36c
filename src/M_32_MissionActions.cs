/*
 * Runs a mission in which an allied sniper nemesis is spawned to fight beside the player, with a
 * conversation and camera cutscene around his arrival and the mission's end. Fresh starts show a
 * wire-chat briefing. Completing objective 0 hides the GUI, spawns the sniper behind a screen
 * fade, freezes the player, and plays an in-world conversation whose in-chat actions release the
 * sniper to fight. When that conversation ends, objective 1 is completed. The inCinematic flag is
 * shared between the cutscene setup and the post-conversation delegates, so each cutscene's
 * restore steps run at most once. Checkpoint resumes skip the arrival cutscene and spawn the
 * sniper already engaging.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Networking;

public class M_32_MissionActions : MissionActions {
	/// <summary>
	/// Filled in at runtime by NemesisManager, so it stays null until the checkpoint branch of
	/// startMission or objective 0 spawns it; completeMission dereferences it without a check.
	/// </summary>
	[HideInInspector]	public GameObject bartArm;
						public Transform bartSpawnLocation;
						public Transform nextToBartSpawnLocation;
						public List<GameObject> coverZonesToUse = new List<GameObject>();
						public GameObject target;
						public Conversation bartBrief;
						public Conversation bartArriving;
						public Conversation bartThanks;
						public Material bartsMaterial;
						public Mesh bartsMesh;

						/// <summary>
						/// Set to true when a cutscene freezes the player; each postConvoAction
						/// clears it before restoring control.
						/// </summary>
						bool inCinematic;


	public override void startMission(){
		// Any conversation still on screen is ended before the mission state is rebuilt.
		if(InWorldConversationCanvas.isShowing){
			InWorldConversationCanvas.shared.interruptToEnd();
		}

		if(mission.checkPointActive){
			int chkObjId = mission.currentCheckPointObjective.objectiveId;
			// Only checkpoints 0 and 1 respawn Bartholomew here. For 0, objective 1 is completed
			// at once so the arrival cutscene is skipped; for 1 that objective is already done.
			// Any other checkpoint id spawns nothing.
			if(chkObjId == 0 || chkObjId == 1){
				if(chkObjId == 0){
					// This override has no case for 1, so only the base bookkeeping runs for it.
					tryToCompleteObjective(1);
				}
				bartArm = NemesisManager.manager.spawnNemesisAtLocationWithTarget(NemesisType.sniper,bartSpawnLocation.transform.position,target,coverZonesToUse,"Bartholomew",true);
				bartArm.GetComponent<NemesisPathing>().shouldStayInCoverZones = true;
				// With no grenades, alwaysMiss set and an accuracy offset of up to 6, he fires
				// without landing hits.
				bartArm.GetComponent<NemesisBallistics>().grenadeAmmo = 0;
				bartArm.GetComponent<NemesisBallistics>().alwaysMiss = true;
				bartArm.GetComponent<NemesisBallistics>().accuracyOffsetMax = 6;
				bartArm.GetComponent<ClothingInventory>().shouldIgnoreStartFunction = true;
				// Losing the sniper ends the mission as a failure, using a localized string code.
				bartArm.GetComponent<NemesisReactions>().nemesisDeathAction = delegate{
					MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_32_0"));
				};
				// He starts engaging 2 seconds after spawning, not on the same frame.
				StartCoroutine(waitBeforeContinuing(2f,delegate{
					bartArm.GetComponent<NemesisPathing>().setBehaviour(NemesisBehaviour.engaging);
				}));
				// Bart's Skin swap
				Transform skin = bartArm.transform.FindChild("Skin");
				// The replacement mesh and material are applied only when the Skin child, its
				// renderer and both assets exist; otherwise the spawned nemesis keeps its default
				// look.
				if(skin != null){
					SkinnedMeshRenderer skinRen = skin.GetComponent<SkinnedMeshRenderer>();
					if(skinRen != null && bartsMaterial != null && bartsMesh != null){
						Debug.Log("setting");
						skinRen.sharedMaterial = bartsMaterial;
						skinRen.sharedMesh = bartsMesh;
					}
				}
				// Resuming from a checkpoint hands control straight back to the player and the
				// normal camera.
				PlayerMovement.current.setFrozenInAnim(false,true);
				PlayerRotation.current.cinematicCameraActive = false;
				PlayerRotation.current.cinematicCameraObject = null;
			}
		}else if (!isRestarting && wireChatCanvasWrapper != null) {
			WireChatCanvas.shared.convo = bartBrief;
			WireChatCanvas.shared.initChat();
		}
			
		base.startMission();
	}

	public override bool tryToCompleteObjective(int objId){
		// The cutscene runs only when the base class accepts the objective. Ids other than 0 just
		// return true.
		if(base.tryToCompleteObjective(objId)){
			switch(objId){
				case 0:
					// The GUI is hidden before the fade. It is shown again only by the
					// postConvoAction or clearBeforeDeletion.
					if(singlePlayerCanvas != null){	singlePlayerCanvas.gameObject.SetActive(false); 	}
					if(onScreenButtonsCanvas != null){	onScreenButtonsCanvas.gameObject.SetActive(false);	}
					if(emotionGuiCanvas != null){	emotionGuiCanvas.gameObject.SetActive(false);	}
					// The spawn, teleport and camera change wait for the fade-in callback.
					ScreenBlock.shared.fadeIn(delegate {
						MissionAgentTracker tracker = GetComponent<MissionAgentTracker>();
						if(tracker != null){
							// Agent state is saved into the mission before Bartholomew is spawned.
							tracker.saveAgentStateToMission(mission);
						}

						bartArm = NemesisManager.manager.spawnNemesisAtLocationWithTarget(NemesisType.sniper,bartSpawnLocation.transform.position,target,coverZonesToUse,"Bartholomew",true);
						// behaviourLock holds him in place until the first in-chat action below
						// releases it.
						bartArm.GetComponent<NemesisPathing>().behaviourLock = true;
						bartArm.GetComponent<NemesisPathing>().shouldStayInCoverZones = true;
						bartArm.GetComponent<NemesisBallistics>().grenadeAmmo = 0;
						bartArm.GetComponent<NemesisBallistics>().alwaysMiss = true;
						bartArm.GetComponent<NemesisBallistics>().accuracyOffsetMax = 6;
						bartArm.GetComponent<ClothingInventory>().shouldIgnoreStartFunction = true;
						bartArm.GetComponent<NemesisReactions>().nemesisDeathAction = delegate{
							MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_32_0"));
						};
						Transform skin = bartArm.transform.FindChild("Skin");
						if(skin != null){
							SkinnedMeshRenderer skinRen = skin.GetComponent<SkinnedMeshRenderer>();
							if(skinRen != null && bartsMaterial != null && bartsMesh != null){
								skinRen.sharedMaterial = bartsMaterial;
								skinRen.sharedMesh = bartsMesh;
							}
						}
						inCinematic = true;
						PlayerMovement.current.resetAnimatorValues();
						PlayerMovement.current.setFrozenInAnim(true,true);
						PlayerMovement.current.transform.position = nextToBartSpawnLocation.position;
						PlayerRotation.current.cinematicCameraObject = bartArm;
						PlayerRotation.current.cinematicCameraActive = true;
						// The conversation is configured and started only once the screen has
						// faded back out.
						ScreenBlock.shared.fadeOut(delegate {
							InWorldConversationCanvas.shared.convo = bartArriving;
							InWorldConversationCanvas.shared.shouldHideSkipButton = false;
							InWorldConversationCanvas.shared.leftSpeakerWorldObj = bartArm.gameObject;
							InWorldConversationCanvas.shared.rightSpeakerWorldObj = bartArm.gameObject;
							// The inCinematic guard keeps the restore and the completion of
							// objective 1 from running a second time if this delegate is called
							// again.
							InWorldConversationCanvas.shared.postConvoAction = delegate {
								if(inCinematic){
									inCinematic = false;
									PlayerMovement.current.setFrozenInAnim(false,true);
									PlayerRotation.current.cinematicCameraActive = false;
									PlayerRotation.current.cinematicCameraObject = null;
									if(singlePlayerCanvas != null){	singlePlayerCanvas.gameObject.SetActive(true);		}
									if(onScreenButtonsCanvas != null){	onScreenButtonsCanvas.gameObject.SetActive(true);	}
									if(emotionGuiCanvas != null){	emotionGuiCanvas.gameObject.SetActive(true);	}

									tryToCompleteObjective(1);
								}
							};
							// These are two in-chat steps. The first unlocks Bartholomew, sets him
							// engaging and points the camera at the target; the second hands the
							// camera back.
							InWorldConversationCanvas.shared.inChatActions = new UnityAction[]{
								delegate{
									bartArm.GetComponent<NemesisPathing>().behaviourLock = false;
									bartArm.GetComponent<NemesisPathing>().setBehaviour(NemesisBehaviour.engaging);
									PlayerRotation.current.cinematicCameraObject = target;
								},delegate{
									PlayerRotation.current.cinematicCameraActive = false;
									PlayerRotation.current.cinematicCameraObject = null;
								}
							};
							InWorldConversationCanvas.shared.initChat();
						});
					});
					break;
			}
			return true;
		}
		return false;
	}



	/// <summary>
	/// This undoes the freeze, the cinematic camera and the hidden GUI, in case the mission is torn
	/// down during a cutscene.
	/// </summary>
	public override void clearBeforeDeletion(){
		PlayerMovement.current.setFrozenInAnim(false,true);
		PlayerRotation.current.cinematicCameraActive = false;
		PlayerRotation.current.cinematicCameraObject = null;
		showGuiStuff();
		base.clearBeforeDeletion();
	}


	/// <summary>
	/// The closing cutscene freezes the player first. base.completeMission is deferred until the
	/// thanks conversation ends, and all nemeses are cleared just before it.
	/// </summary>
	public override void completeMission(){
		PlayerMovement.current.resetAnimatorValues();
		PlayerMovement.current.setFrozenInAnim(true,true); 
		inCinematic = true;
		ScreenBlock.shared.fadeIn(delegate {
			hideGuiStuff();
			PlayerMovement.current.transform.position = nextToBartSpawnLocation.position;
			// He is set to stealth before the lock so the lock holds him out of combat while he is
			// moved back to his spawn point.
			bartArm.GetComponent<NemesisPathing>().setBehaviour(NemesisBehaviour.stealth);
			bartArm.GetComponent<NemesisPathing>().behaviourLock = true;
			bartArm.transform.position = bartSpawnLocation.position;
			ScreenBlock.shared.fadeOut(delegate {
				InWorldConversationCanvas.shared.convo = bartThanks;
				InWorldConversationCanvas.shared.shouldHideSkipButton = false;
				InWorldConversationCanvas.shared.leftSpeakerWorldObj = bartArm.gameObject;
				InWorldConversationCanvas.shared.rightSpeakerWorldObj = bartArm.gameObject;
				InWorldConversationCanvas.shared.postConvoAction = delegate {
					if(inCinematic){
						inCinematic = false;
						PlayerMovement.current.setFrozenInAnim(false,true);
						showGuiStuff();
						NemesisManager.manager.clearAllNemeses();
						base.completeMission();
					}
				};
				InWorldConversationCanvas.shared.initChat();
			});
		});
	}
}
