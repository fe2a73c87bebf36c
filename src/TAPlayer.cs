using UnityEngine.Networking;

/// <summary>
/// One player on the multiplayer scoreboard, with their kills and deaths. In deathmatch, the
/// server's scoreboard ends the match when a player reaches the kill limit.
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
		if (scoreBoard != null && scoreBoard.isServer
			&& ApplicationModel.currentLoadoutProfile != null && ApplicationModel.currentLoadoutProfile.gameType == MultiplayerGameType.deathMatch
			&& playerKills >= ApplicationModel.multiplayerKillLimit)
		{
			scoreBoard.playerWonRoyale(playerId);
		}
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
