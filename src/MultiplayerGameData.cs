/// <summary>
/// The settings of one multiplayer game: its map, civilians, kill limit and loadout details. The
/// host publishes it in the Steam lobby data or the LAN broadcast, and clients rebuild it from there.
/// </summary>
[System.Serializable]
public class MultiplayerGameData
{
	public MapCode eMapCode;
	public int iCivCount;
	public int iKillLimit;
	public MultiplayerMapDetails cMapDetails;
}
