/// <summary>
/// After the base save or cancel, hides the lobby's settings panel if a lobby exists. On save, if
/// this machine hosts a LAN room, it restarts the LAN broadcast so that clients receive the new
/// match settings straight away.
/// </summary>
public class MultiplayerGameSettings_PC : MultiplayerGameSettings
{
    public override void saveMatchSettingsPressed()
    {
        base.saveMatchSettingsPressed();

        if (MultiplayerLobby_PC.shared != null)
        {
            MultiplayerLobby_PC.shared.hideSettings();
        }

        if (MultiplayerLobby_PC.shared != null && MultiplayerLobby_PC.shared.inRoom && MultiplayerLobby_PC.shared.type == LobbyType.lanHost)
        {
            // update the current lan game data straight away
            NetworkManager_Custom.netManager.startBroadcastingLan(null);
        }

    }

    public override void cancelMatchSettingsPressed()
    {
        base.cancelMatchSettingsPressed();
        if (MultiplayerLobby_PC.shared != null)
        {
            MultiplayerLobby_PC.shared.hideSettings();
        }
    }
}
