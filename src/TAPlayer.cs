using UnityEngine.Networking;

/// <summary>
/// One player on the multiplayer scoreboard, with their kills and deaths.
/// </summary>
public class TAPlayer
{
	public string playerName;
	public NetworkInstanceId playerId;
	public string playerCustomData;
	public int playerKills;
	public int playerDeaths;
	public ScoreBoard scoreBoard;

	public TAPlayer(string name, NetworkInstanceId id, string customData)
	{
		playerName = name;
		playerId = id;
		playerCustomData = customData;
	}

	public void addKill()
	{
		playerKills++;
	}

	public void removeKill()
	{
		playerKills--;
	}

	public void addDeath()
	{
		playerDeaths++;
	}
}
