/*
 * Runs a bike race mission: startMission builds a race-start closure that runs after a welcome
 * conversation on a first run, or at once on a restart. The closure freezes the player and brings
 * in the track, spawns the player's bike, and after a countdown starts the race and every bike
 * agent. raceList.raceWonAction later turns the winner into either an objective completion or a
 * mission failure. Most steps are chained through fade, drop-in and countdown callbacks on shared
 * singletons, so each runs only after the previous transition ends. clearBeforeDeletion and
 * cancelCallback undo the shared state that startMission changed.
 */
using UnityEngine;
using UnityEngine.Events;

public class M_36_MissionActions : MissionActions
{
	#region fields
	public Transform					startPosition;
	public Transform					facingObject;
	public GameObject					bikeAgentParent;
	public M_36_BikeAgent[] 			bikeAgents;
	public M_36_CheckPointList			raceList;
	public Transform					tycho;
	public Transform					playerConvoPos;
	public Conversation					welcomeConvo;
	#endregion

	#region methods
	public override void Awake()
	{
		// Passing true also includes agents on inactive GameObjects; the array is filled before
		// base.Awake runs and is what both race-start paths loop over.
		bikeAgents = GetComponentsInChildren<M_36_BikeAgent>(true);
		base.Awake();
	}

	public override void startMission()
	{
		// Registered here and removed again in clearBeforeDeletion, so the two calls must stay
		// paired.
		AreaCullingController.shared.addObserverRequiringAllShown(this);

		// Built now but invoked later, either by the conversation's end action or directly on
		// restart, so nothing inside it runs during startMission itself.
		UnityAction startRaceAction = delegate {
			// Customization stuff
			SoundLoopController.controller.cityZoneChangesIgnored = true;
			SoundLoopController.controller.pauseCrowd();

			ScreenBlock.shared.fadeIn(delegate {
				// Freeze Player
				PlayerMovement.current.setFrozenInAnim(true,true);
				MainCameraController.controller.changeCameraZoomToFactor(1.5f);
				PlayerMovement.current.zoomLocked = true;

				// Put Main Cam far away so Drop In has number of pieces out (no more creation during travel)
				MainCameraController.controller.changeCameraFarPlane(1000.0f);

				// Hide Gui Stuff
				hideGuiStuff();
				
				// A first run plays the track drop-in cinematic, while a restart skips it and
				// calls spawnInTrack directly.
				if (!isRestarting) {
					CinematicCamera.shared.runRaceTrackAnim();
					ScreenBlock.shared.fadeOut();
					
					SoundLoopController.controller.playRaceCinematic();
		
					// Without a RaceTrackController, the drop-in and everything chained after it
					// (bike spawn, race GUI, countdown) never happen.
					if(RaceTrackController.controller != null) {
						RaceTrackController.controller.dropInTrack();
						// Bike spawn and race start wait for this callback, so they happen only
						// once the track reports the drop-in finished.
						RaceTrackController.controller.dropInFinishedAction = delegate {
							ScreenBlock.shared.fadeIn(delegate {
								CinematicCamera.shared.turnOff();

								// Set Player Bike 
								if (bikeAgentParent != null) {
									// Faces the bike from startPosition toward facingObject; e.g.
									// a start at (0,0,0) and a facing object at (0,0,10) give the
									// direction (0,0,10), a rotation looking along +Z.
									BikeMovement playerBike = BikeSpawnManager.shared.spawnBikeAtPosition(startPosition.position, Quaternion.LookRotation(facingObject.position - startPosition.position));
									playerBike.useBike(true);
									playerBike.freezeBike();
									playerBike.interactTrigger.playerInZone = true;
									bikeAgentParent.SetActive(true);
								}
				
								// Show Race GUI
								showGuiStuff();
								RaceTrackCanvas.shared.setShowing(true);

								ScreenBlock.shared.fadeOut(delegate {
									// Start Fun
									BikeMovement.playerBike.unFreezeBike();
									// Only after the 4-second countdown is the race started, the
									// fail-on-dismount hook attached, and the player and agents
									// released.
									CountDownTimer.shared.showCountDownTimerWithTime(4.0f, delegate {
										RaceTrackCanvas.shared.startRace(3);
										BikeMovement.playerBike.unFreezeBike();
										BikeMovement.playerBike.getOffBikeAction = delegate {
											MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_115_0"));
										};
										PlayerMovement.current.setFrozenInAnim(false,true);

										for(int i = 0;i < bikeAgents.Length;i++) {
											bikeAgents[i].startRacing();
										}
									});
						
								});
							});
						};
					}
				}
				else {
					// Restart Stuff
					RaceTrackController.controller.spawnInTrack();
					ScreenBlock.shared.fadeOut();

					// Show Race GUI
					RaceTrackCanvas.shared.setShowing(true);

					// Set Player Bike 
					if (bikeAgentParent != null) {
						// This is the same spawn as the first-run path, but it runs at once
						// because no drop-in callback is awaited.
						BikeMovement playerBike = BikeSpawnManager.shared.spawnBikeAtPosition(startPosition.position, Quaternion.LookRotation(facingObject.position - startPosition.position));
						playerBike.useBike(true);
						playerBike.freezeBike();
						playerBike.interactTrigger.playerInZone = true;
						bikeAgentParent.SetActive(true);
					}

					ScreenBlock.shared.fadeOut(delegate {
						showGuiStuff();

						BikeMovement.playerBike.unFreezeBike();
						RaceTrackCanvas.shared.startRace(3);

						CountDownTimer.shared.showCountDownTimerWithTime(4.0f,delegate {
							BikeMovement.playerBike.getOffBikeAction = delegate {
								MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_115_0"));
							};
							PlayerMovement.current.setFrozenInAnim(false,true);

							for(int i = 0;i < bikeAgents.Length;i++) {
								bikeAgents[i].startRacing();
							}
						});
					});
				}
			});

		
			// Wait to end
			raceList.raceWonAction = delegate {
				// Cleared first so that getting off the bike after the race has ended no longer
				// fails the mission.
				BikeMovement.playerBike.getOffBikeAction = null;

				GameObject raceWinner = raceList.raceWinner;
				if(raceWinner != null) {
					// The winner's components decide the outcome: a BikeMovement counts as the
					// player's win and tries objective 0 after 2 seconds. An M_36_BikeAgent makes
					// the camera follow that agent and fails the mission after 4 seconds. A null
					// winner, or one with neither component, does nothing.
					BikeMovement playerBike = raceWinner.GetComponent<BikeMovement>();
					if(playerBike != null) {
						StartCoroutine(waitBeforeContinuing(2.0f, delegate {
							tryToCompleteObjective(0);
						}));
					}
					else {
						M_36_BikeAgent agentBike = raceWinner.GetComponent<M_36_BikeAgent>();
						if(agentBike != null) {
							PlayerRotation.current.cinematicCameraObject = agentBike.gameObject;
							PlayerRotation.current.cinematicCameraActive = true;
							PlayerMovement.current.setFrozenInAnim(true,true);
							StartCoroutine(waitBeforeContinuing(4.0f, delegate {
								MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_36_0"));
							}));
						}
					}
				}
			};
		};

		// Check for if Restarting Mission
		if (!isRestarting) {
			// Freeze Player for Convo
			UnityAction playerRotationTurnWhenConvoActionStart = delegate {
				// Runs when the conversation starts: it freezes the player, places them at
				// playerConvoPos facing tycho, and zooms to 0.5 for the talk.
				PlayerMovement.current.setFrozenInAnim(true,true);
				PlayerMovement.current.resetAnimatorValues();
				MainCameraController.controller.autoSwivelToCorrectRotation(3);
				PlayerMovement.current.transform.position = playerConvoPos.position;
				PlayerMovement.current.transform.rotation = Quaternion.LookRotation(tycho.position - playerConvoPos.position, Vector3.up);
				MainCameraController.controller.changeCameraZoomToFactor(0.5f);
			};
			UnityAction resetCam = delegate {
				MainCameraController.controller.changeCameraZoomToFactor(1.0f);
			};
			// When the conversation ends, the zoom is reset to 1.0 under a fade before the race
			// closure runs.
			UnityAction endWelcomeConversation = delegate {
				ScreenBlock.shared.fadeIn(delegate {
					resetCam();
					startRaceAction();
				});
			};


			// Push Convo
			InWorldConversationCanvas.shared.fadeIntoConvoWithPartiesAndActions(welcomeConvo, tycho.gameObject, tycho.gameObject, playerRotationTurnWhenConvoActionStart,null,null, endWelcomeConversation, false, null, null, new Vector3(0.0f, 3.0f, 0.0f), false);
		}
		else {
			// A restart skips the welcome conversation entirely.
			startRaceAction();
		}

		// Runs after every callback is in place; the race itself proceeds later through those
		// callbacks.
		base.startMission();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// The track is switched off whenever this object is destroyed, as long as a controller
		// still exists.
		if(RaceTrackController.controller != null) {
			RaceTrackController.controller.switchOffTrack();
		}
	}

	/// <summary>
	/// Reverses what startMission and the race changed, in this order: GUI, crowd sound, any open
	/// conversation, the culling observer, the bike, player freeze and zoom lock, cinematic camera,
	/// far plane and zoom. base.clearBeforeDeletion runs last.
	/// </summary>
	public override void clearBeforeDeletion()
	{
		// Re-show Gui Stuff
		showGuiStuff();

		// Turn Race Gui Off
		RaceTrackCanvas.shared.setShowing(false);

		// Customization stuff
		SoundLoopController.controller.cityZoneChangesIgnored = false;
		SoundLoopController.controller.resumeCrowd();
		if(InWorldConversationCanvas.isShowing) {
			InWorldConversationCanvas.shared.interruptToEnd();
		}
		AreaCullingController.shared.removeObserverRequiringAllShown(this);

		// Make sure Bike Gets taken away and Zoom lock turned off
		if (BikeMovement.playerBike != null && BikeMovement.playerBike.bikeActive) {
			BikeMovement.playerBike.useBike(false);
		}
		PlayerMovement.current.transform.position = playerConvoPos.position;
		if(PlayerMovement.current != null) {
			PlayerMovement.current.zoomLocked = false;
			PlayerMovement.current.setFrozenInAnim(false,true);
		}

		// Also make sure cinematic camera is turned off
		if (PlayerRotation.current != null) {
			PlayerRotation.current.cinematicCameraActive = false;
			PlayerRotation.current.cinematicCameraObject = null;
		}
		if (CinematicCamera.shared != null) {
			CinematicCamera.shared.turnOff();
		}
		if (MainCameraController.controller != null) {
			MainCameraController.controller.changeCameraFarPlaneBackToNormal();
			MainCameraController.controller.changeCameraZoomToFactor(1.0f);
		}

		// Call Super
		base.clearBeforeDeletion();
	}

	/// <summary>
	/// The Redline achievement is requested through two separate achievement calls before base
	/// completion runs.
	/// </summary>
	public override void completeMission() {
		// SET ACHIEVEMENT
		VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.Redline);
		SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.Redline);

		base.completeMission();
	}
	
	public override void cancelCallback()
	{
		// Clearing the hook stops a later dismount from failing a mission that has already been
		// cancelled.
		if (BikeMovement.playerBike != null) {
			BikeMovement.playerBike.getOffBikeAction = null;
		}
		SoundLoopController.controller.exitCinematicMusic(1.5f);
		base.cancelCallback();
	}
	#endregion	
}
