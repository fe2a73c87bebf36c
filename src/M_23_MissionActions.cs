/*
 * Runs an escort mission around tiffany. The briefing comes first, and completing objective 0
 * spawns an assault nemesis with behaviourLock set and prompts a cat launch. Objective 1 completes
 * when the cat spawns, or 2.5 seconds after the launched-cat chat if a cat already exists.
 * Objective 2 completes when the cat finds the nemesis, which unlocks the nemesis against the
 * player and makes tiffany protect from it; objective 3 completes when the nemesis dies. A
 * checkpoint restart rebuilds this state directly, tiffany's death fails the mission, and
 * completion waits for the debriefing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class M_23_MissionActions : MissionActions 
{
	#region Editor Fields

	public TargetPathing tiffany;
	public Transform tiffanyRespawnPoint;

	public Conversation briefing;
	public Conversation launchCatChat;
	public Conversation launchedCatChat;
	public Conversation debriefing;

	public List<GameObject> coverZonesForNemesis = new List<GameObject>();
	public GameObject nemesisSpawnLocation;

	#endregion Editor Fields

	#region Private Fields

	private GameObject nemesisArm;

	#endregion Private Fields

	#region Public Methods

	/// <summary>
	/// Runs once per instance: tiffany's death fails the mission with a localized message, and the
	/// player is treated as her ally.
	/// </summary>
	private void Start()
	{
		tiffany.targetDiedEvent = delegate() {
			MissionUpdate.shared.failMission(LocalizableStrings.shared.getStringForStringCode("VELVELOR_MISSIONFAILED_23_0"));
		};
		tiffany.armaturesToTreatAsAllies.Add(PlayerMovement.current.gameObject);
	}

	public override void startMission()
	{
		// On restart, any conversation still showing is cut short before new ones are set up
		// below.
		if (isRestarting)
		{
			if (InWorldConversationCanvas.isShowing)
			{
				InWorldConversationCanvas.shared.interruptToEnd();
			}
			if (WireChatCanvas.isShowing)
			{
				WireChatCanvas.shared.interruptToEnd();
			}
		}

		if (!mission.checkPointActive)
		{
			// The in-chat action and the post-conversation action both set tiffany's speed and
			// marker.
			if (conversationCanvasWrapper != null && briefing)
			{
				InWorldConversationCanvas.shared.convo = briefing;
				InWorldConversationCanvas.shared.shouldHideSkipButton = false;
				InWorldConversationCanvas.shared.leftSpeakerWorldObj = tiffany.gameObject;
				InWorldConversationCanvas.shared.bubbleOffset = new Vector3(0,0,0);
				InWorldConversationCanvas.shared.postConvoAction = delegate() {
					tiffany.GetComponent<NavMeshAgent>().speed = 6;
					tiffany.GetComponent<ProtectiveTargetEmotions>().addMarker();
				};
				InWorldConversationCanvas.shared.inChatActions = new UnityEngine.Events.UnityAction[]{
					delegate() {
						tiffany.GetComponent<NavMeshAgent>().speed = 6;
						tiffany.GetComponent<ProtectiveTargetEmotions>().addMarker();
					}
				};
				InWorldConversationCanvas.shared.initChat();
			}
		}
		else
		{
			tiffany.transform.parent.position = tiffanyRespawnPoint.position;
			tiffany.GetComponent<NavMeshAgent>().speed = 6;
			tiffany.GetComponent<ProtectiveTargetEmotions>().addMarker();

			// The nemesis reference is kept so the cat's nemesisFoundAction can unlock it later.
			nemesisArm = NemesisManager.manager.spawnNemesisAtLocationWithTarget(NemesisType.assault,nemesisSpawnLocation.transform.position,tiffany.gameObject,coverZonesForNemesis,"Siva",false);
			nemesisArm.GetComponent<NemesisPathing>().behaviourLock = true;
			nemesisArm.GetComponent<NemesisReactions>().nemesisDeathAction = delegate() {
				// Calling the base method directly bypasses this class's override, which adds
				// behaviour only for objective 0.
				base.tryToCompleteObjective(3);
				Debug.Log("kill after reset");
			};

			InWorldConversationCanvas.shared.convo = launchCatChat;
			InWorldConversationCanvas.shared.shouldHideSkipButton = true;
			InWorldConversationCanvas.shared.leftSpeakerWorldObj = tiffany.gameObject;
			InWorldConversationCanvas.shared.initChat();

			TrackaCatButton.shared.catSpawnedAction = delegate() {
				base.tryToCompleteObjective(1);

				// The cat's speed is 6.5, slightly above tiffany's 6.
				TrackaCat.currentCat.GetComponent<NavMeshAgent>().speed = 6.5f;
				TrackaCat.currentCat.nemesisFoundAction = delegate() {
					if (nemesisArm != null)
					{
						nemesisArm.GetComponent<NemesisPathing>().behaviourLock = false;
						nemesisArm.GetComponent<NemesisBallistics>().tryAddEnemyToList(PlayerMovement.current.gameObject);
						tiffany.protectFromDanger(nemesisArm,true);
					}
					base.tryToCompleteObjective(2);
				};
			};


		}

		base.startMission();
	}

	/// <summary>
	/// Extra setup runs only when the base accepts the objective, and the base result is returned.
	/// Objective 0 branches on whether a cat is already out.
	/// </summary>
	public override bool tryToCompleteObjective(int objId) 
	{
		if (base.tryToCompleteObjective(objId))
		{
			if (objId == 0)
			{
				nemesisArm = NemesisManager.manager.spawnNemesisAtLocationWithTarget(NemesisType.assault,nemesisSpawnLocation.transform.position,tiffany.gameObject,coverZonesForNemesis,"Siva",false);
				nemesisArm.GetComponent<NemesisPathing>().behaviourLock = true;
				nemesisArm.GetComponent<NemesisReactions>().nemesisDeathAction = delegate() {
					base.tryToCompleteObjective(3);
				};
				// If a cat already exists, objective 1 completes by coroutine 2.5 seconds later
				// instead of waiting for a spawn.
				if (TrackaCat.currentCat != null)
				{
					StartCoroutine(waitBeforeCompletingTrackaCatLaunchObjective());

					InWorldConversationCanvas.shared.convo = launchedCatChat;
					InWorldConversationCanvas.shared.shouldHideSkipButton = true;
					InWorldConversationCanvas.shared.leftSpeakerWorldObj = tiffany.gameObject;
					InWorldConversationCanvas.shared.initChat();

					TrackaCat.currentCat.GetComponent<NavMeshAgent>().speed = 6.5f;
					TrackaCat.currentCat.nemesisFoundAction = delegate() {
						if (nemesisArm != null)
						{
							nemesisArm.GetComponent<NemesisPathing>().behaviourLock = false;
							nemesisArm.GetComponent<NemesisBallistics>().tryAddEnemyToList(PlayerMovement.current.gameObject);
							tiffany.protectFromDanger(nemesisArm,true);
						}
						base.tryToCompleteObjective(2);
					};
				}
				else
				{
					InWorldConversationCanvas.shared.convo = launchCatChat;
					InWorldConversationCanvas.shared.shouldHideSkipButton = true;
					InWorldConversationCanvas.shared.leftSpeakerWorldObj = tiffany.gameObject;
					InWorldConversationCanvas.shared.initChat();

					TrackaCatButton.shared.catSpawnedAction = delegate() {
						base.tryToCompleteObjective(1);

						TrackaCat.currentCat.GetComponent<NavMeshAgent>().speed = 6.5f;
						TrackaCat.currentCat.nemesisFoundAction = delegate() {
							if (nemesisArm != null)
							{
								nemesisArm.GetComponent<NemesisPathing>().behaviourLock = false;
								nemesisArm.GetComponent<NemesisBallistics>().tryAddEnemyToList(PlayerMovement.current.gameObject);
								tiffany.protectFromDanger(nemesisArm,true);
								// In this path, objective 2 completes only while the nemesis still
								// exists.
								base.tryToCompleteObjective(2);
							}
						};
					};
				}
			}
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Base completion runs only from the debriefing wire chat's postConvoAction.
	/// </summary>
	public override void completeMission()
	{
		if (wireChatCanvasWrapper != null)
		{
			WireChatCanvas.shared.convo = debriefing;
			WireChatCanvas.shared.postConvoAction = delegate() {
				base.completeMission();
			};
			WireChatCanvas.shared.initChat();
		}
	}

	#endregion Public Methods

	#region Private Methods

	/// <summary>
	/// Calling base directly skips the override's objective-0 setup.
	/// </summary>
	IEnumerator waitBeforeCompletingTrackaCatLaunchObjective()
	{
		yield return new WaitForSeconds(2.5f);
		base.tryToCompleteObjective(1);
	}

	#endregion Private Methods
}
