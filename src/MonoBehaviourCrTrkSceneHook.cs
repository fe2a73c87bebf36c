using UnityEngine;
using PlatformLayer;

public class MonoBehaviourCrTrkSceneHook : MonoBehaviourCrTrkBase
{
	// We'll just keep this singleton around - I don't like the idea of other classes
	// messing around with its internals...
	public static MonoBehaviourCrTrkSceneHook Instance
	{
		get { return Singleton<MonoBehaviourCrTrkSceneHook>.Instance; }
	}

	[Tooltip("[EDITOR & PL_DEBUG ONLY] check or uncheck this to force a report of active coroutines")]
	public bool m_ToggleThisToTriggerAReport = false;
	[Tooltip("[EDITOR & PL_DEBUG ONLY] base filename - will add an int to the end of it for each report on any given run of the game")]
	public string m_BaseReportCSVFileName = "CoroutineReport"; 
}
