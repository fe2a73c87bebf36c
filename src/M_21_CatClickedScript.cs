/*
 * On the cat's first click, this completes mission objective 0, shows the cat's emotion marker and
 * targets the cat at the player with the chill state. Every click, first or later, plays the
 * at-player sound when CatAudio exists.
 */
using UnityEngine;

public class M_21_CatClickedScript : AgentClickedScript 
{
	private TrackaCat cat;
	private TrackaCatEmotions emotions;
	private CatAudio catAudio;
	private bool clickedAlready;

	public MissionActions mission;

	private void Awake() 
	{
		cat = GetComponent<TrackaCat>();
		emotions = GetComponent<TrackaCatEmotions>();
		catAudio = GetComponent<CatAudio>();
	}

	public override void agentWasClicked()
	{
		if (!clickedAlready)
		{
			clickedAlready = true;
			mission.tryToCompleteObjective(0);

			if (emotions)
			{
				emotions.shouldHideEmotionMarker = false;
				emotions.startGuiMarker();
			}

			cat.SetTarget(PlayerMovement.current.gameObject,TrackaCatEmotionState.chill);
		}

		if (catAudio)
		{
			catAudio.atPlayer();
		}
	}
}
