using UnityEngine;

/// <summary>
/// The console multiplayer menu, in its own scene: its state follows the lobby the player is in,
/// and its host menu is hidden while the settings panel is open.
/// </summary>
public class MultiplayerMenu : MonoBehaviour
{
	public const string k_strScene_MultiplayerMenu = "MultiplayerMenu";

	public enum EState
	{
		Idle,
		GameLobby_Joining,
		GameLobby_Client,
		GameLobby_Host,
		GameLobby_Host_FindingPlayers,
		GameLobby_Host_FindingPlayers_Cancelling
	}

	/// <summary>
	/// Read off the multiplayer service's session state.
	/// </summary>
	public EState CurrentState
	{
		get
		{
			switch (PLManager.Get().OnlineManager.MultiplayerService.CurrentState)
			{
				case PLO_MultiPlayerService.EState.LobbySession_Joining:
				case PLO_MultiPlayerService.EState.GameSession_Joining:
					return EState.GameLobby_Joining;
				case PLO_MultiPlayerService.EState.GameSession_Client:
					return EState.GameLobby_Client;
				case PLO_MultiPlayerService.EState.GameSession_Host:
					return EState.GameLobby_Host;
				case PLO_MultiPlayerService.EState.GameSession_Host_FindingPlayers:
					return EState.GameLobby_Host_FindingPlayers;
				case PLO_MultiPlayerService.EState.GameSession_Host_FindingPlayers_Cancelling:
					return EState.GameLobby_Host_FindingPlayers_Cancelling;
				default:
					return EState.Idle;
			}
		}
	}

	public Transform m_GameLobbyHostMenu;
}
