/*
 * One row of the lobby player list: it shows a player's name and sets the row's local, host and
 * no-mic animator flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerListItem_PC : MonoBehaviour {

	public LobbyPlayer player;

	Text nameLabel;

	Animator baseStateAnim;

	void Awake ()
	{
		nameLabel = transform.FindChild ("NameButton/Text").GetComponent<Text> ();

		baseStateAnim = transform.FindChild ("BaseState_Wrapper").GetComponent<Animator> ();
	}

	/// <summary>
	/// These flags are only ever set to true here, so a reused row keeps them.
	/// </summary>
	public void setLocal (){
		baseStateAnim.SetBool ("isLocal", true);
	}

	public void setHost (){
		baseStateAnim.SetBool ("isHost", true);
	}

	public void setNoMic (){
		baseStateAnim.SetBool ("noMic", true);
	}

	public void setPlayer (LobbyPlayer newPlayer)
	{
		player = newPlayer;

		// Links the row and the player both ways, so the player can reach its row later.
		player.listItem = this;

		nameLabel.text = newPlayer.playerName;
	}
}
