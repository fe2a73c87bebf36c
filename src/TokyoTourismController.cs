/*
 * Records which tourism triggers the player has visited, saves the visited ids and reports
 * progress. Triggers register through addTriggerToList and are marked visited if their id is
 * already saved. setTriggerClicked records a new visit, saves, and updates collectibles and
 * completion. It grants the achievement once every registered trigger is visited.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TokyoTourismController : MonoBehaviour 
{
	public static TokyoTourismController shared;

	public List<int> touredTriggerIds = new List<int> ();

	public List<TokyoTourismTrigger> tourismTriggers = new List<TokyoTourismTrigger> ();

	public int totalNumberOfTouredItems;

	void Start()
	{
		loadTourismStatus ();
		shared = this;
	}

	public void addTriggerToList(TokyoTourismTrigger t)
	{
		// Registering the same trigger twice keeps one entry.
		if (tourismTriggers.IndexOf (t) < 0) 
		{
			tourismTriggers.Add (t);
		}

		if (touredTriggerIds.IndexOf (t.triggerId) > -1) 
		{
			t.hasBeenClicked = true;
		}
	}

	
	
	public bool setTriggerClicked(TokyoTourismTrigger t)
	{
		// Returns false for an id already recorded, so each trigger counts once and nothing is
		// saved again.
		if( touredTriggerIds.IndexOf(t.triggerId) < 0)
		{
			touredTriggerIds.Add(t.triggerId);
			
			CollectibleRegistry.tryUpdateCollectibleStatus();
			
			saveTourismStatus();
			
			if(touredTriggerIds.Count == tourismTriggers.Count)
			{
				VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.Tourist);
				SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.Tourist);
			}
			
			totalNumberOfTouredItems = touredTriggerIds.Count;
			GameProgressHandler.shared.updateCompletionState(false, true, false, false);
			return true;
		}
		
		return false;
	}
	
	
	
	
	public void saveTourismStatus()
	{
		
		TokyoTourismStatus trs = new TokyoTourismStatus ();
		trs.touredTriggerIds = touredTriggerIds.ToArray ();
		trs.totalNumberOfTouredItems = totalNumberOfTouredItems;
		GameSaveManager.Instance.SetTourismStatus (trs);
	}
	
	/// <summary>
	/// Saves the id of every registered trigger, except trigger id 0 when leaveOne is set, with the
	/// registered count as the total. The in-memory lists are unchanged.
	/// </summary>
	public void saveCompletedTourismStatus(bool leaveOne)
	{
		
		TokyoTourismStatus trs = new TokyoTourismStatus ();

		List<int> idsInSave = new List<int>();
		
		for (int i = 0; i < tourismTriggers.Count; i ++) 
		{
			TokyoTourismTrigger tt = tourismTriggers [i];
			if (tt != null)
			{
				if(leaveOne == false || tt.triggerId != 0)
					idsInSave.Add(tt.triggerId);
			}

		}
		
		trs.touredTriggerIds = idsInSave.ToArray ();
		trs.totalNumberOfTouredItems = tourismTriggers.Count;

		GameSaveManager.Instance.SetTourismStatus (trs);
	}
	
	
	public void clearTourismStatus()
	{
		TokyoTourismStatus trs = new TokyoTourismStatus ();
		GameSaveManager.Instance.SetTourismStatus (trs);
	}
	
	public void loadTourismStatus()
	{
		
		TokyoTourismStatus trs = GameSaveManager.Instance.GetTourismStatus ();
		touredTriggerIds = trs.touredTriggerIds.ToList ();
		totalNumberOfTouredItems = trs.totalNumberOfTouredItems;
		
	}
	
	
	/// <summary>
	/// Progress text such as 4/10: visited ids over registered triggers.
	/// </summary>
	public string getTokyoTourismString()
	{
		
		return (string.Empty + touredTriggerIds.Count + "/" + tourismTriggers.Count);
		
	}
}
