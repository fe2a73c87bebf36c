using UnityEngine;

/// <summary>
/// Keeps the game's completion: missions completed, tourism spots found, secret doors opened and
/// guard posts cleared, each part counted again when its caller says it changed. The share of all
/// of them done goes to the current save slot's progress, which the save slots show.
/// </summary>
public class GameProgressHandler : MonoBehaviour
{
	public static GameProgressHandler shared;

	int[] partsDone = new int[4];
	int[] partsTotal = new int[4];

	void Awake()
	{
		shared = this;
	}

	/// <summary>Counts again the parts passed as true; a false leaves a part as it was.</summary>
	public void updateCompletionState(bool missions, bool tourism, bool secretDoors, bool guardPosts)
	{
		if (missions && MissionManager.manager != null) {
			countPart(0, MissionManager.manager.listOfCompletedIds.Count, MissionManager.manager.availableMissionDetails.Length);
		}
		if (tourism && TokyoTourismController.shared != null) {
			countPart(1, TokyoTourismController.shared.touredTriggerIds.Count, TokyoTourismController.shared.tourismTriggers.Count);
		}
		if (secretDoors && SecretDoorController.shared != null) {
			countPart(2, SecretDoorController.shared.openedDoorIds.Count, SecretDoorController.shared.worldDoors.Count);
		}
		if (guardPosts && GuardPostManager.manager != null) {
			countPart(3, GuardPostManager.manager.clearedGuardPostIds.Count, GuardPostManager.manager.startingGuardPosts.Length);
		}
		int done = 0, total = 0;
		for (int i = 0; i < partsTotal.Length; i++) {
			done += partsDone[i];
			total += partsTotal[i];
		}
		GameProgress progress = GameSaveManager.Instance.GetGameProgress() ?? new GameProgress ();
		progress.gameCompletionPercentage = total > 0 ? 100f * done / total : 0f;
		GameSaveManager.Instance.SetGameProgress(progress);
	}

	void countPart(int part, int done, int total)
	{
		partsDone[part] = done;
		partsTotal[part] = total;
	}
}
