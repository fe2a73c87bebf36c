/*
 * Keeps the shared register of secret doors and the list of opened door ids, and syncs them with
 * the save manager. Doors register themselves after this Awake. In single player, Start loads
 * saved ids and opens matching doors, and doors that register later are checked on arrival as
 * well. Opening a saving door records its id once and updates completion state. When every
 * registered door is recorded, it opens the pizza door and grants the achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class SecretDoorController : MonoBehaviour
{

	public List<int> openedDoorIds = new List<int> ();

	public List<SecretDoor> worldDoors = new List<SecretDoor> ();


	public static SecretDoorController shared;


	void Awake()
	{
		shared = this;
	}
	
	void Start()
	{
		//VELVELOR_game specific
		//only load opened door from save files on a new game
		if (ApplicationModel.gameType == GameType.singlePlayer) {
			loadDoorOpenedStatus ();
			
			for(int i = 0; i < openedDoorIds.Count; i++)
			{
				for(int j = 0; j < worldDoors.Count; j ++)
				{
					SecretDoor sd = worldDoors[j];
					if(sd != null)
					{
						
						if(sd.shouldSaveStatus)
						{
							if(openedDoorIds[i] == sd.doorId)
							{
								sd.setOpenFromController();
								// For each saved id, only the first registered door with that id
								// is opened.
								break;
							}
						}
					}
				}
			}
		}
	}





	public void setDoorOpen(SecretDoor doorSetOpen)
	{
		Debug.Log ("setting door open:" + doorSetOpen.doorId);
		// An id already recorded is ignored, so a duplicate opening neither repeats the reward nor
		// updates progress again.
		if (openedDoorIds.IndexOf (doorSetOpen.doorId) < 0) 
		{
			openedDoorIds.Add (doorSetOpen.doorId);

			// The count is compared against all registered doors, including ones with
			// shouldSaveStatus off.
			if(openedDoorIds.Count == worldDoors.Count)
			{
				if(PizzaDoorController.shared != null)
				{
					PizzaDoorController.shared.openPizzaDoor();
				}
				
				VELVELOR_GameSpecific.RequestAwardAchievementForActiveUser(VELVELOR_GameSpecific.EAchievements.MountSillyad);
				SteamAchievements.rewardAchievement(VELVELOR_GameSpecific.EAchievements.MountSillyad);
			}

			GameProgressHandler.shared.updateCompletionState(false, false, true, false);
		}


	}




	public void addSecretDoorToRegister(SecretDoor doorToAdd)
	{
		worldDoors.Add (doorToAdd);

		if(checkIfDoorIsMarkedAsOpened(doorToAdd))
		{
			doorToAdd.setOpenFromController();
		}

	}


	public bool checkIfDoorIsMarkedAsOpened(SecretDoor door)
	{
		for(int i = 0; i < openedDoorIds.Count; i ++)
		{
			if(door.doorId == openedDoorIds[i])
			{
				return true;
			}
		}

		return false;
	}



	public void setDoorWithIdOpen(int doorId)
	{
		for(int i = 0; i < worldDoors.Count; i++)
		{
			SecretDoor sd = worldDoors[i];
			if(sd != null)
			{
				if(sd.shouldSaveStatus && sd.doorId == doorId)
				{
					sd.setOpenFromController();
				
					break;
				}
			}
		}
	}





	/// <summary>
	/// Progress text such as 3/7: opened ids over registered doors.
	/// </summary>
	public string getSecretDoorsString()
	{
		return (string.Empty + openedDoorIds.Count + "/" + worldDoors.Count);


	}


	public void saveDoorOpenedStatus()
	{

		SecretDoorOpenStatus sds = new SecretDoorOpenStatus ();
		sds.openedDoorIds = openedDoorIds.ToArray ();
		
		GameSaveManager.Instance.SetSecretDoorsStatus (sds);
	}

	/// <summary>
	/// Writes the id of every registered door, except door id 1 when leaveOne is set, and leaves
	/// the in-memory list untouched.
	/// </summary>
	public void saveCompletedDoorOpenedStatus(bool leaveOne)
	{
		SecretDoorOpenStatus sds = new SecretDoorOpenStatus ();

		List<int> idsInSave = new List<int>();

		for (int i = 0; i < worldDoors.Count; i ++) 
		{
			SecretDoor sd = worldDoors [i];
			if (sd != null)
			{
				//we skip complete the secret missions for the first silly-sad game because if we do the other missions/terminals are unlocked
				//however if we skip all the missions completion also gets marked as false because it thinks not all the terminals are on... which they are! we just skipped the missions!
				if(leaveOne == false || sd.doorId != 1)
					idsInSave.Add(sd.doorId);
			}
				
		}

		sds.openedDoorIds = idsInSave.ToArray ();

		GameSaveManager.Instance.SetSecretDoorsStatus (sds);

	}

	public void clearDoorOpenedStatus()
	{
		// Saves a freshly constructed status object; the in-memory list is unchanged.
		SecretDoorOpenStatus sds = new SecretDoorOpenStatus ();
		
		GameSaveManager.Instance.SetSecretDoorsStatus (sds);
	}
	
	public void loadDoorOpenedStatus()
	{
		SecretDoorOpenStatus sds = GameSaveManager.Instance.GetSecretDoorsStatus ();

		openedDoorIds = sds.openedDoorIds.ToList();
	}


}
