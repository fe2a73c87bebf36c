// Host-only helpers for the in-process UNet (not UNet API): the test or the example resets it
// between runs, makes matches as other players would and drops the client's host.
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking
{
    public static class NetworkHost
    {
        /// <summary>Stops the server and clients and forgets every object, match and broadcast.</summary>
        public static void Reset()
        {
            NetworkServer.Reset();
            NetworkClient.Reset();
            NetworkMatch.Reset();
            NetworkDiscovery.Reset();
            NetworkManager.singleton = null;
            NetworkManager.networkSceneName = string.Empty;
            NetworkManager.s_LoadingSceneAsync = null;
        }

        /// <summary>A match made by another player's host, as NetworkMatch.CreateMatch makes it.</summary>
        public static NetworkID CreateMatch(string name, uint size, bool listed = true, string password = "", int domain = 0)
        {
            return NetworkMatch.Create(name, size, listed, password, domain).networkId;
        }

        /// <summary>The server that the NetworkManager's client is connected to goes away: its disconnect handler runs.</summary>
        public static void DropClient()
        {
            if (NetworkManager.singleton != null && NetworkManager.singleton.client != null) NetworkManager.singleton.client.Lost();
        }
    }
}
