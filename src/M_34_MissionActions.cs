/*
 * Runs a defence mission where an allied sniper fights three successive enemy waves. Each wave has
 * a leader the sniper targets and bodyguards that treat both the sniper and the player as enemies.
 * startMission chooses the first wave: wave 1 after a briefing cutscene on a fresh start, wave 1
 * directly on a restart, or wave 2 or 3 when resuming from checkpoint 0 or 1. Completing objective
 * 0 or 1 activates the next wave. waitBeforeActivatingWave sets up each wave and installs a get-up
 * handler that reapplies the sniper's setup. The mission ends with a debriefing conversation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class M_34_MissionActions : MissionActions {
	/// <summary>
	/// This is expected to be set before startMission, which reads its components straight away.
	/// </summary>
	[HideInInspector]	public GameObject bartArm;
						public Transform playerPosition;
						public List<GameObject> bartCoverZones = new List<GameObject>();
						public Conversation bartBriefing;
						public Conversation bartDeBriefing;

						public GameObject wave1;
						public GameObject wave2;
						public GameObject wave3;
						public TargetPathing wave1Leader;
						public TargetPathing wave2Leader;
						public TargetPathing wave3Leader;


	public override void startMission(){
		NemesisPathing nPath = bartArm.GetComponent<NemesisPathing>();
		NemesisBallistics nBal = bartArm.GetComponent<NemesisBallistics>();
		NemesisCover nCover = bartArm.GetComponent<NemesisCover>();
		nPath.shouldStayInCoverZones = true;
		nBal.shouldSwitchTargets = true;
		// The sniper is limited to the listed cover zones and may switch targets. The get-up
		// handler reapplies these same settings.
		nCover.availableCoverZones = bartCoverZones;
		nCover.shouldOnlyUseSelectedCoverZones = true;
		if(mission.checkPointActive){
			int chkObjId = mission.currentCheckPointObjective.objectiveId;
			// Checkpoint 0 means wave 1 was cleared, so wave 2 starts; checkpoint 1 starts wave 3.
			if(chkObjId == 0){
				wave2.SetActive(true);
				StartCoroutine(waitBeforeActivatingWave(2));
			}
			if(chkObjId == 1){
				wave3.SetActive(true);
				StartCoroutine(waitBeforeActivatingWave(3));
			}
		}else if(!isRestarting){
			hideGuiStuff();
			ScreenBlock.shared.fadeIn(delegate {
				PlayerMovement.current.transform.position = playerPosition.position;
				PlayerRotation.current.cinematicCameraObject = bartArm;
				PlayerRotation.current.cinematicCameraActive = true;
				PlayerMovement.current.setFrozenInAnim(true,true);
				PlayerMovement.current.resetAnimatorValues();
				ScreenBlock.shared.fadeOut(delegate {
					InWorldConversationCanvas.shared.convo = bartBriefing;
					InWorldConversationCanvas.shared.shouldHideSkipButton = false;
					InWorldConversationCanvas.shared.leftSpeakerWorldObj = bartArm.gameObject;
					InWorldConversationCanvas.shared.rightSpeakerWorldObj = bartArm.gameObject;
					// Wave 1 is activated only after the briefing ends and control has been handed
					// back.
					InWorldConversationCanvas.shared.postConvoAction = delegate {
						PlayerMovement.current.setFrozenInAnim(false,true);
						PlayerRotation.current.cinematicCameraActive = false;
						PlayerRotation.current.cinematicCameraObject = null;
						showGuiStuff();
						wave1.SetActive(true);
						StartCoroutine(waitBeforeActivatingWave(1));
					};
					InWorldConversationCanvas.shared.initChat();
				});
			});
		}else{
			// Restarts skip the briefing but still clear any leftover cutscene state before wave
			// 1.
			PlayerMovement.current.setFrozenInAnim(false,true);
			PlayerRotation.current.cinematicCameraActive = false;
			PlayerRotation.current.cinematicCameraObject = null;
			showGuiStuff();
			wave1.SetActive(true);
			StartCoroutine(waitBeforeActivatingWave(1));
		}
		base.startMission();
	}

	public override void clearBeforeDeletion(){
		PlayerMovement.current.setFrozenInAnim(false,true);
		PlayerRotation.current.cinematicCameraActive = false;
		PlayerRotation.current.cinematicCameraObject = null;
		showGuiStuff();
		base.clearBeforeDeletion();
	}


	public override bool tryToCompleteObjective(int objId){
		if(base.tryToCompleteObjective(objId)){
			// Objective 0 leads to wave 2 and objective 1 to wave 3. Other ids activate nothing.
			switch(objId){
				case 0:
					wave2.SetActive(true);
					StartCoroutine(waitBeforeActivatingWave(2));
					break;
				case 1:
					wave3.SetActive(true);
					StartCoroutine(waitBeforeActivatingWave(3));
					break;
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// This coroutine waits 1 second and then points the sniper at the leader of the wave. A wave
	/// number outside 1–3 leaves clearObj null, so nothing else is set up.
	/// </summary>
	IEnumerator waitBeforeActivatingWave(int wave){
		yield return new WaitForSeconds(1);

		ClearObjective clearObj = null;
		NemesisPathing bartPath = bartArm.GetComponent<NemesisPathing>();
		NemesisReactions bartReact = bartArm.GetComponent<NemesisReactions>();
		NemesisBallistics bartBal = bartArm.GetComponent<NemesisBallistics>();
		NemesisCover bartCover = bartArm.GetComponent<NemesisCover>();

		switch(wave){
			case 1:
				// The leader is protected from the player.
				wave1Leader.protectFromDanger(PlayerMovement.current.gameObject,true);
				clearObj = wave1.GetComponent<ClearObjective>();
				bartPath.target = wave1Leader.gameObject;
				bartBal.target = wave1Leader.gameObject;
				break;
			case 2:
				wave2Leader.protectFromDanger(PlayerMovement.current.gameObject,true);
				clearObj = wave2.GetComponent<ClearObjective>();
				bartPath.target = wave2Leader.gameObject;
				bartBal.target = wave2Leader.gameObject;
				break;
			case 3:
				wave3Leader.protectFromDanger(PlayerMovement.current.gameObject,true);
				clearObj = wave3.GetComponent<ClearObjective>();
				bartPath.target = wave3Leader.gameObject;
				bartBal.target = wave3Leader.gameObject;
				break;
		}

		if(clearObj){
			foreach(GameObject agent in clearObj.targetsToClear){
				// Each target to clear needs an Armature child; only those with
				// BodyGuardBallistics get the sniper and the player added as enemies.
				BodyGuardBallistics bodyG = agent.transform.FindChild("Armature").GetComponent<BodyGuardBallistics>();
				if(bodyG){
					bodyG.enemies.Add(bartArm.transform.parent.gameObject);
					bodyG.enemies.Add(PlayerMovement.current.transform.parent.gameObject);
				}
			}
		
			// Assigning this handler replaces the previous wave's handler, so getting up later
			// only restores the current wave's targets.
			bartReact.nemesisGetUpAction = delegate{
				StartCoroutine(waitBeforeContinuing(2f,delegate{
					bartPath.shouldStayInCoverZones = true;
					bartBal.shouldSwitchTargets = true;
					bartCover.availableCoverZones = bartCoverZones;
					bartCover.shouldOnlyUseSelectedCoverZones = true;
					bartBal.isHunting = true;

					switch(wave){
						case 1:
							bartBal.target = wave1Leader.gameObject;
							break;
						case 2:
							bartBal.target = wave2Leader.gameObject;
							break;
						case 3:
							bartBal.target = wave3Leader.gameObject;
							break;
					}

					// Every body to clear in this wave is added as an enemy, so the sniper can
					// switch to it from the leader.
					for(int i=0;i<clearObj.targetsToClear.Count;i++){
						bartBal.tryAddEnemyToList(clearObj.targetsToClear[i].transform.FindChild("Armature").gameObject);
					}
					bartPath.postInit();
					bartPath.setBehaviour(NemesisBehaviour.engaging);
					foreach(GameObject agent in clearObj.targetsToClear){
						BodyGuardBallistics bodyG = agent.transform.FindChild("Armature").GetComponent<BodyGuardBallistics>();
						if(bodyG){
							PlayerAggroManager.manager.setTargetAggroOnPlayer(bodyG.bodyPathing.targetsPathing);
							bodyG.enemies.Add(bartArm.transform.parent.gameObject);
							bodyG.enemies.Add(PlayerMovement.current.transform.parent.gameObject);
						}
					}
				}));
			};
			// The handler is called once right away, so the full setup also runs 2 seconds after
			// the wave starts, not only after the sniper gets up.
			bartReact.nemesisGetUpAction();
		}
	}


	public override void completeMission(){
		UnityAction preChatActions = delegate {
			PlayerMovement.current.setFrozenInAnim(true,true);
			PlayerMovement.current.resetAnimatorValues();
			PlayerMovement.current.transform.position = playerPosition.position;
			// The player is turned to face the sniper, using the horizontal-up vector from the
			// player's spot to the sniper.
			PlayerMovement.current.transform.rotation = Quaternion.LookRotation(bartArm.transform.position - playerPosition.position, Vector3.up);
			MainCameraController.controller.changeCameraZoomToFactor(0.5f);
		};

		UnityAction postChatActions = delegate{
			MainCameraController.controller.changeCameraZoomToFactor(1);
		};

		UnityAction postCanvasCallback = delegate{
			base.completeMission();
		};


		// The camera zooms to half and is restored to 1 after the chat; base.completeMission runs
		// only from the post-canvas callback.
		InWorldConversationCanvas.shared.fadeIntoConvoWithPartiesAndActions(bartDeBriefing,bartArm,bartArm,preChatActions,null,null,null,true,postChatActions,postCanvasCallback,new Vector3(0,3,0),false);

	}
}
