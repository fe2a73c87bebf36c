using UnityEngine.Networking;

/// <summary>
/// The LAN discovery of the multiplayer menus. The lobby's own discovery hears the players that
/// broadcast their presence to a LAN host; any other (the network manager's) hears the games that
/// LAN hosts advertise, for the game list.
/// </summary>
public class LanGameDiscovery : NetworkDiscovery
{
	public override void OnReceivedBroadcast(string fromAddress, string data)
	{
		if (MultiplayerLobby_PC.shared != null && MultiplayerLobby_PC.shared.clientDiscovery == this)
		{
			MultiplayerLobby_PC.shared.setLanPlayerEnteredRoom(fromAddress, data);
		}
		else if (MultiplayerGameList_PC.shared != null)
		{
			MultiplayerGameList_PC.shared.receivedLanBroadcast(fromAddress, data);
		}
	}
}
