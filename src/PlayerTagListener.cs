using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's tag on the scoreboard: it shows its player's name, kills and deaths whenever
/// needsUpdate is set.
/// </summary>
public class PlayerTagListener : MonoBehaviour
{
	public TAPlayer thisPlayer;
	public bool needsUpdate;

	void Update()
	{
		if (!needsUpdate || thisPlayer == null)
		{
			return;
		}
		needsUpdate = false;
		transform.FindChild("PlayerNameText").GetComponent<Text>().text = thisPlayer.playerName;
		transform.FindChild("KillCountText").GetComponent<Text>().text = thisPlayer.playerKills.ToString();
		transform.FindChild("DeathCountText").GetComponent<Text>().text = thisPlayer.playerDeaths.ToString();
	}
}
