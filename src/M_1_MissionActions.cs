/*
 * Runs the first mission as a chain of cinematics, conversations and callbacks. On a fresh start,
 * startMission darkens the apartment and freezes the player at startPos. After four seconds the TV
 * conversation plays, followed by a wire chat that enables the door trigger. A restart skips the
 * apartment and goes straight to playStartCinematic, which playerExitsRoom also reaches; that call
 * makes the player wanted and drops police, and startCinematicFinished hands control back.
 * completeMission starts the vehicle escape, and base completion waits until M_1_EscapeVehicle
 * calls endCinematicFinished after the car ride and drop-off animations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class M_1_MissionActions : MissionActions 
{
	#region Editor Fields

	public GameObject startPos;
	public GameObject outsideApartmentPos;
	public GameObject policeSpawnPos;

	public Conversation tvConversation;
	public Conversation tychoWarningConversation;
	public Conversation policeShoutConversation;
	public GameObject policeShoutPosition;
	public Conversation tychoInCarConversation;
	public GameObject tychoTalkPosition;

	public GameObject moveTip;
	public GameObject exitTip;

	#endregion Editor Fields

	#region Private Fields

	/// <summary>
	/// True while the TV cinematic still holds the player frozen. Whichever runs first, the second
	/// in-chat action or the post-conversation action, releases the player and clears this flag, so
	/// the release runs once.
	/// </summary>
	private bool runningTvCinematic;
	/// <summary>
	/// These are looked up by path under this object, and only in startMission's fresh-start
	/// branch.
	/// </summary>
	private GameObject directionalLight;
	private GameObject doorTriggerObject;
	private GameObject escapeRoomCamera;
	private Animator escapeRoomTvAnimator;
	private GameObject tvObject;
	/// <summary>
	/// Set at the end of startMission in both branches; the car-ride conversation triggers its
	/// vomit animation.
	/// </summary>
	private Animator vomitAnimator;

	#endregion Private Fields

	#region Public Methods

	public override void startMission()
	{
		base.startMission();

		// Fresh start: the player is kinematic, has a trigger capsule and is frozen in its
		// animation, so physics and input leave it in place through the TV scene.
		if (!isRestarting)
		{
			SoundLoopController.controller.playHomeApartmentLoop();

			GameObject lightParent = GameObject.Find("00_Lights");
			directionalLight = lightParent.transform.FindChild("MainDirectional").gameObject;
			// Dim ambient light (58, 60, 60 out of 255) with the main directional light off;
			// playerExitsRoom restores both for outdoors.
			RenderSettings.ambientLight = new Color(58f/255f, 60f/255f, 60f/255f, 1f);
			directionalLight.SetActive(false);

			escapeRoomCamera = this.transform.FindChild("EscapeRoom_prefab/EscapeCamera").gameObject;
			escapeRoomTvAnimator = this.transform.FindChild("EscapeRoom_prefab/TV_AnimationWrapper").GetComponent<Animator>();
			tvObject = escapeRoomTvAnimator.transform.FindChild("TVLight_indirect").gameObject;
			doorTriggerObject = this.transform.FindChild("Triggers/DoorTrigger").gameObject;

			PlayerMarkerController.controller.hidePlayerMarker(true);

			MainCameraController.controller.changeCameraZoomToFactor(0.75f);

			PlayerMovement.current.rigidBody.isKinematic = true;
			PlayerMovement.current.playerCapsule.isTrigger = true;
			PlayerMovement.current.setFrozenInAnim(true,true);
			PlayerMovement.current.onFirstMission = true;
			PlayerMovement.current.transform.position = startPos.transform.position;
			PlayerRotation.current.cinematicCameraObject = PlayerRotation.current.gameObject;
			PlayerRotation.current.cinematicCameraActive = true;
			PlayerMovement.current.transform.rotation = startPos.transform.rotation;
			// Integer Random.Range excludes its upper bound, so idleBehaviour becomes 11 or 12;
			// releasing the player from the TV cinematic resets it to 0.
			PlayerMovement.current.anim.animator.SetFloat("idleBehaviour",Random.Range(11,13));

			LerpFollowTarget.shared.transform.position = startPos.transform.position;
			LerpFollowTarget.shared.uiCam.enabled = false;

			MainCameraController.controller.autoSwivelToCorrectRotation(7);
			hideGuiStuff();

			StartCoroutine(waitBeforeSwitchingOnTv());
		}
		else
		{
			PlayerMovement.current.onFirstMission = true;
			PlayerMovement.current.transform.position = outsideApartmentPos.transform.position;
			PlayerRotation.current.cinematicCameraObject = PlayerRotation.current.gameObject;
			PlayerRotation.current.cinematicCameraActive = true;
			LerpFollowTarget.shared.transform.position = outsideApartmentPos.transform.position;
			LerpFollowTarget.shared.uiCam.enabled = false;

			playStartCinematic();

			MainCameraController.controller.autoSwivelToCorrectRotation(7);
			hideGuiStuff();
		}


		vomitAnimator = transform.FindChild("VehicleAnim/Vehicle/VomitContainer").GetComponent<Animator>();
	}

	/// <summary>
	/// Waits four seconds before the TV conversation; without a conversation canvas wrapper the
	/// coroutine ends without starting any conversation.
	/// </summary>
	IEnumerator waitBeforeSwitchingOnTv()
	{
		yield return new WaitForSeconds(4f);

		if (conversationCanvasWrapper != null)
		{
			InWorldConversationCanvas.shared.convo = tvConversation;
			InWorldConversationCanvas.shared.shouldHideSkipButton = false;
			runningTvCinematic = true;

			// The first in-chat action cuts to the escape room camera and starts the TV news
			// animation. The second releases the player, restores physics and shows the move tip.
			InWorldConversationCanvas.shared.inChatActions = new UnityEngine.Events.UnityAction[]{
				delegate() {
					escapeRoomCamera.SetActive(true);
					escapeRoomTvAnimator.SetTrigger("news");
				},
				delegate() {
					PlayerMovement.current.anim.animator.SetFloat("idleBehaviour",0);
					PlayerRotation.current.cinematicCameraActive = false;
					PlayerMovement.current.rigidBody.isKinematic = false;
					PlayerMovement.current.setFrozenInAnim(false,true);
					SoundLoopController.controller.startApartmentAction(true);
					moveTip.SetActive(true);

					PlayerMovement.current.playerCapsule.isTrigger = false;
					runningTvCinematic = false;
				}
			};

			// Repeats the release only if runningTvCinematic is still true, meaning the second
			// in-chat action did not run. It then closes the escape room camera either way.
			InWorldConversationCanvas.shared.postConvoAction = delegate() {
				if (runningTvCinematic)
				{
					PlayerMovement.current.anim.animator.SetFloat("idleBehaviour",0);
					PlayerRotation.current.cinematicCameraActive = false;
					PlayerMovement.current.rigidBody.isKinematic = false;
					PlayerMovement.current.setFrozenInAnim(false,true);
					SoundLoopController.controller.startApartmentAction(true);
					moveTip.SetActive(true);

					PlayerMovement.current.playerCapsule.isTrigger = false;
					runningTvCinematic = false;
				}
				escapeRoomCamera.SetActive(false);

				// The warning wire chat follows the TV conversation. Its end swaps the move tip
				// for the exit tip and enables the door trigger.
				if (wireChatCanvasWrapper != null)
				{
					WireChatCanvas.shared.convo = tychoWarningConversation;
					WireChatCanvas.shared.postConvoAction = delegate() {
						moveTip.SetActive(false);
						exitTip.SetActive(true);
						doorTriggerObject.SetActive(true);
					};
					WireChatCanvas.shared.initChat();
				}
			};
			InWorldConversationCanvas.shared.initChat();

			if (tvObject)
			{
				// Both speaker bubbles anchor to the TV light object when that object was found.
				InWorldConversationCanvas.shared.rightSpeakerWorldObj = tvObject;
				InWorldConversationCanvas.shared.leftSpeakerWorldObj = tvObject;
			}
		}
	}

	/// <summary>
	/// Behind a fade-in, this moves the player and the camera target outside and refreezes the
	/// player for the start cinematic. It also brings back daylight ambient light and the
	/// directional light, and returns the zoom from 0.75 to 1 before fading out.
	/// </summary>
	public void playerExitsRoom()
	{
		ScreenBlock.shared.fadeIn(delegate() {

			LerpFollowTarget.shared.transform.position = outsideApartmentPos.transform.position;
			PlayerMovement.current.transform.position = outsideApartmentPos.transform.position;
			PlayerMovement.current.setFrozenInAnim(true,true);
			PlayerMovement.current.resetAnimatorValues();
			PlayerRotation.current.cinematicCameraObject = PlayerRotation.current.gameObject;
			PlayerRotation.current.cinematicCameraActive = true;
			RenderSettings.ambientLight = new Color(245f/255f, 1f, 253f/255f, 1f);
			directionalLight.SetActive(true);

			playStartCinematic();
			MainCameraController.controller.changeCameraZoomToFactor(1f);

			ScreenBlock.shared.fadeOut(null);
		});
	}

	/// <summary>
	/// Starts the opening camera cinematic, marks the player wanted and spawns a police dropship at
	/// policeSpawnPos with the player as its target.
	/// </summary>
	public void playStartCinematic()
	{
		CinematicCamera.shared.startOpeningCinematic();

		WantedSystem.shared.isWanted = true;
		DropShipManager.manager.spawnDropShipAtPosition(policeSpawnPos.transform.position,DropshipConfig.Drop_6,PlayerMovement.current.gameObject,new string[]{"enforcerPistol"},GroupTactics.aggressive,0,0);
		// The never-stop-search flag is set only when the manager reports a current ship.
		if (DropShipManager.manager.currentShip != null)
		{
			DropShipManager.manager.currentShip.shouldMakeTeamNeverStopSearch = true;
		}
	}

	/// <summary>
	/// Ends the start cinematic: it clears the cinematic camera, unfreezes the player and shows the
	/// marker, then plays the police shout with its skip button hidden.
	/// </summary>
	public void startCinematicFinished()
	{
		PlayerRotation.current.cinematicCameraObject = null;
		PlayerRotation.current.cinematicCameraActive = false;
		PlayerMovement.current.setFrozenInAnim(false,true);
		PlayerMarkerController.controller.hidePlayerMarker(false);

		if (conversationCanvasWrapper != null)
		{
			InWorldConversationCanvas.shared.convo = policeShoutConversation;
			InWorldConversationCanvas.shared.shouldHideSkipButton = true;
			InWorldConversationCanvas.shared.initChat();

			if (policeShoutPosition)
			{
				// When policeShoutPosition is assigned, the shout's right-side bubble anchors
				// there.
				InWorldConversationCanvas.shared.rightSpeakerWorldObj = policeShoutPosition;
			}
		}

		base.startMission();
	}

	/// <summary>
	/// Completion is deferred. This starts the escape cinematic and parks the player, kinematic and
	/// as a trigger, 3 units above the level spawn. circularCarRideCinematicFinished later restores
	/// physics, and base completion runs in endCinematicFinished.
	/// </summary>
	public override void completeMission() 
	{
		
		SoundLoopController.controller.playEarlyCutScene();
		playEndCinematic();

		PlayerMovement.current.rigidBody.isKinematic = true;
		PlayerMovement.current.playerCapsule.isTrigger = true;
		PlayerMovement.current.transform.position = SinglePlayerLevel.level.playerSpawn.transform.position + new Vector3(0,3,0);

		// Awards the escape achievement through the game's user layer and through Steam.
		VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.Escape);
		SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.Escape);
	}

	public void playEndCinematic()
	{
		transform.FindChild("VehicleAnim").GetComponent<Animator>().SetTrigger("escape");
		CinematicCamera.shared.setCameraToFollowNewObjectTemporarily(transform.FindChild("VehicleAnim/Vehicle").gameObject);
	}

	/// <summary>
	/// Called by M_1_EscapeVehicle when the drive-off animation ends. Behind a fade-in, it ends the
	/// drive-off camera and starts the car-ride animation.
	/// </summary>
	public void driveOffSequenceFinishing()
	{
		ScreenBlock.shared.fadeIn(delegate(){
			CinematicCamera.shared.firstMissionDriveOffCinematicFinished();
			playCircularCarRideCinematic();
		});
	}

	public void playCircularCarRideCinematic()
	{
		transform.FindChild("VehicleAnim").GetComponent<Animator>().SetTrigger("carRide");
	}

	/// <summary>
	/// Clears the wanted state and removes the response team before the in-car conversation. That
	/// conversation's bubble tracks the cinematic camera, and its end finishes the circular camera
	/// shot.
	/// </summary>
	public void circularCarRideCinematicShowing()
	{
		WantedSystem.shared.isWanted = false;
		WantedSystem.shared.destroyCurrentResponseTeam();

		InWorldConversationCanvas.shared.convo = tychoInCarConversation;
		InWorldConversationCanvas.shared.shouldHideSkipButton = false;
		InWorldConversationCanvas.shared.camToTrackBubble = CinematicCamera.shared.cineCamera;
		InWorldConversationCanvas.shared.inChatActions = new UnityEngine.Events.UnityAction[]{
			delegate() {
				vomitAnimator.SetTrigger("vomit");
			}
		};
		InWorldConversationCanvas.shared.postConvoAction = delegate() {
			CinematicCamera.shared.finishCircularCinematic();
		};
		InWorldConversationCanvas.shared.initChat();

		if (tychoTalkPosition)
		{
			InWorldConversationCanvas.shared.leftSpeakerWorldObj = tychoTalkPosition;
		}
	}

	/// <summary>
	/// Starts the after-drop-off animation and returns the player to normal physics and movement.
	/// M_1_EscapeVehicle.driveOffAfterDropOffFinished then calls endCinematicFinished.
	/// </summary>
	public void circularCarRideCinematicFinished()
	{
		transform.FindChild("VehicleAnim").GetComponent<Animator>().SetTrigger("afterDropOff");
		PlayerMovement.current.resetAnimatorValues();
		PlayerMovement.current.rigidBody.isKinematic = false;
		PlayerMovement.current.onFirstMission = false;

		CinematicCamera.shared.reset();

		SoundLoopController.controller.initCrowd(); //Just in case...

		PlayerMovement.current.playerCapsule.isTrigger = false;
	}

	/// <summary>
	/// Final step: restores the GUI and the UI camera, which startMission hid and disabled, then
	/// completes the mission through the base class.
	/// </summary>
	public void endCinematicFinished()
	{
		showGuiStuff();
		LerpFollowTarget.shared.uiCam.enabled = true;

		base.completeMission();
	}

	#endregion Public Methods
}
