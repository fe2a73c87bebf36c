/*
 * Shows the end-of-match screen. showGameOverScreenForPlayers runs once per showing: it sets the
 * winner's name, adds the winner's tag first, then adds the others ordered by kills, shows the
 * parent canvas, and clears the Steam match info while keeping the lobby. While showing, Update
 * maps the controller back button or the escape key to backToMenuPressed after locking skins. That
 * method reports the round end for servers and clients and stops the host. OnEnable plays the
 * gameOver animation if already showing and freezes the player, and OnDisable unfreezes them.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;
using XInputDotNetPure;
using CalveRel;

public class MultiplayerGameOverCanvas : MonoBehaviour 
{
	// Singleton
	public static MultiplayerGameOverCanvas shared;

	// Internal
	private ChildCanvasEnabler parentEnabler;
	private Animator canvasAnim;
	private Text winnerText;

	// Player tag display info
	public Transform playerTagParent;
	public GameObject playerTagPrefab;

	public bool showing;

	// Awake
	void Awake() 
	{
		MultiplayerGameOverCanvas.shared = this;
		parentEnabler = transform.parent.GetComponent<ChildCanvasEnabler>();
		canvasAnim = (transform.FindChild("GameOverCanvasGroup")).GetComponent<Animator>();
		winnerText = transform.FindChild("GameOverCanvasGroup/Details_Panel/Content/Text_Winner").GetComponent<Text>();
	}

	// Update
	void Update() 
	{
		// Input is ignored until the screen has been filled, so back and escape do nothing before
		// the match ends.
		if (!this.showing)
		{
			return;
		}

		if (GameControls.controls.GetInputState() == InputState.Controller)
		{
			if (GameControls.controls.backButtonPressed())
			{
                KeyLocking.shared.skinLocked = true;
				this.backToMenuPressed();
			}
		}
		else
		{
			if (GameControls.controls.escapeKeyPressed())
			{
                KeyLocking.shared.skinLocked = true;
            
            this.backToMenuPressed();
			}
		}
	}

	// Sets the winner and shows the GameOverCanvas
	public void showGameOverScreenForPlayers(TAPlayer winningPlayer, List<GameObject> allPlayerObjs)
	{
		// A second call while showing returns early, so tags are never added twice.
		if (this.showing)
		{
			return;
		}

		// This is set before the parent canvas is enabled, so OnEnable sees it and starts the
		// gameOver animation.
		this.showing = true;

        winnerText.text = winningPlayer.playerName;
		this.addPlayerTagItemForPlayer(winningPlayer);

        // Insertion sort by kill count
        List<TAPlayer> allPlayers = new List<TAPlayer>();
		for (int i = 0; i < allPlayerObjs.Count; i++)
		{
			TAPlayer playeritem = allPlayerObjs[i].GetComponent<PlayerTagListener>().thisPlayer;
			bool playeradded = false;
			// Each player is inserted before the first entry with strictly fewer kills, so ties
			// keep their arrival order. For kills 3, 5, 3 the list goes [3], then [5, 3], then [5,
			// 3, 3].
			for(int p = 0; p < allPlayers.Count; p++)
			{
				TAPlayer checkPlayer = allPlayers[p];
				if (playeritem.playerKills > checkPlayer.playerKills)
				{
					allPlayers.Insert(p, playeritem);
					playeradded = true;
					break;
				}
			}	
			if(!playeradded)
			{
				allPlayers.Insert(allPlayers.Count, playeritem);
			}
		}

		// Add a tag for each player
		for (int i = 0; i < allPlayers.Count; i++)
		{
            TAPlayer player = allPlayers[i];
			// The winner already has the first tag, so they are skipped by playerId here.
			if (winningPlayer.playerId != player.playerId)
			{
				this.addPlayerTagItemForPlayer(player);
			}
		}

		// Show the GameOverCanvas
		this.parentEnabler.setShouldShow(true);

        //remove from matchmaking servers
        if(SteamInterface.shared != null)
        {
            SteamInterface.shared.clearMatchInfo();
            SteamInterface.shared.shouldRemainInLobby = true;
        }
    }

	// Adds a player tag to the GameOverCanvas
	private void addPlayerTagItemForPlayer(TAPlayer player)
	{
		if (player == null)
			return;

		GameObject playerTagObj = Instantiate(this.playerTagPrefab, Vector2.zero, Quaternion.identity) as GameObject;
		// SetParent keeps the world transform, so the local scale is reset to 1 to undo any
		// scaling from the parent.
		playerTagObj.transform.SetParent(this.playerTagParent);
		playerTagObj.transform.localScale = new Vector3(1f, 1f, 1f);
		playerTagObj.GetComponent<PlayerTagListener>().thisPlayer = player;

		// Player name and kill/death counts
		(playerTagObj.transform.FindChild("PlayerNameText")).GetComponent<Text>().text = player.playerName;
		(playerTagObj.transform.FindChild("KillCountText")).GetComponent<Text>().text = player.playerKills.ToString();
		(playerTagObj.transform.FindChild("DeathCountText")).GetComponent<Text>().text = player.playerDeaths.ToString();
	}

	// Return to the main menu
	public void backToMenuPressed()
    {
        // Server and client share one branch through goto case and both report the round as
        // finished. Any other game type skips the report, but StopHost runs for all types.
        switch (ApplicationModel.gameType)
        {
            case GameType.server: // host
                VELVELOR_GameSpecific.MPEvent_OnlineGame_RoundEnd(VELVELOR_GameSpecific.EMPRoundEndReason.GameFinished);
                break;
            case GameType.client:
                goto case GameType.server;
        }
        NetworkManager.singleton.StopHost();
    }

    [System.Diagnostics.Conditional("ENABLE_XBONE_CODE")]
    private void xbone_AddPlayerTagToList(GameObject objPlayerTag)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_XBONE_CODE")]
    private void xbone_UpdateButtonHelpState()
    {
    }

	// Reset the state
	void OnEnable()
	{
		if (this.showing)
		{
			this.canvasAnim.SetBool("gameOver", true);
		}

		if (PlayerMovement.current != null)
		{
			// The player stays frozen while this screen is enabled, and OnDisable releases them
			// with the matching call.
			PlayerMovement.current.setFrozenInAnim(true, true);
		}

		if (GameControls.controls != null)
		{
			// Clears the aim and run toggles so they are not still active after leaving the
			// screen.
			GameControls.controls.resetAimAndRunToggles();
		}
	}

	// Reset the state
	void OnDisable()
	{
		if (PlayerMovement.current != null)
		{
			PlayerMovement.current.setFrozenInAnim(false, true);
		}
	}
}
