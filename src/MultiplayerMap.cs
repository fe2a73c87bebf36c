using UnityEngine;

/// <summary>
/// One multiplayer map as the settings and the map picker list it: its code, scene, name, images
/// and the game types it can be played in.
/// </summary>
[System.Serializable]
public class MultiplayerMap
{
	public MapCode mapCode;
	public string sceneName;
	public string displayNameStringID;
	public Sprite mapSprite;
	public Sprite largeMapSprite;
	public MultiplayerGameType[] availableGameTypes;

	public bool checkIfAvailableForGameType(MultiplayerGameType gameType)
	{
		return System.Array.IndexOf(availableGameTypes, gameType) > -1;
	}

	public string getLocalisedDisplayName()
	{
		return PLManager.Get().LocalisationManager.GetLocalisedStringForStringID(displayNameStringID);
	}
}
