/*
 * Runs a restricted-area mission against a mini tank. Being spotted skips objective 0 and sets the
 * tank on the player, and completing objective 0 does the same. Destroying the tank completes
 * objective 1 and enables the collect trigger, and completion waits for the debriefing wire chat.
 */
using UnityEngine;

public class M_24_MissionActions : MissionActions 
{
	#region Editor Fields

	public RestrictedArea restrictedArea;
	public MiniTankBallistics logicMini;
	public GameObject collectObjTrigger;

	public Conversation debriefing;

	#endregion Editor Fields

	#region Public Methods

	public override void startMission()
	{
		if (restrictedArea != null)
		{
			restrictedArea.playerSpottedAction = delegate() {
				tryToSkipObjective(0);

				if (logicMini != null)
				{
					logicMini.behaviourLock = false;
					logicMini.setAggroOnTarget(PlayerMovement.current.gameObject,true);
				}
			};
		}

		if (logicMini != null)
		{
			logicMini.destroyedAction = delegate() {
				tryToCompleteObjective(1);
			};
		}
		base.startMission();
	}

	/// <summary>
	/// Effects run only when the base accepts the objective, and the base result is returned.
	/// </summary>
	public override bool tryToCompleteObjective(int objId) 
	{
		if (base.tryToCompleteObjective(objId))
		{
			if (objId == 0 && logicMini != null)
			{
				logicMini.behaviourLock = false;
				logicMini.setAggroOnTarget(PlayerMovement.current.gameObject,true);
			}

			if (objId == 1)
			{
				collectObjTrigger.SetActive(true);
			}
			return true;
		}
		return false;
	}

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
}
