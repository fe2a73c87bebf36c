// Stand-in for UNet's match maker (UnityEngine.Networking.Match and .Types, and Utility): the
// matches live in this process; each request is answered on the next frame. No relay is used.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking.Types;

namespace UnityEngine.Networking.Types
{
    public enum NetworkID : ulong { Invalid = ulong.MaxValue }
    public enum NodeID : ushort { Invalid = 0 }

    public class NetworkAccessToken
    {
        public byte[] array = new byte[64];
    }
}

namespace UnityEngine.Networking
{
    public static class Utility
    {
        /// <summary>Kept by UNet for its relay, which is not used here.</summary>
        public static void SetAccessTokenForNetwork(NetworkID netId, NetworkAccessToken accessToken) { }
    }
}

namespace UnityEngine.Networking.Match
{
    public class MatchInfo
    {
        public string address { get; private set; }
        public int port { get; private set; }
        public int domain { get; private set; }
        public NetworkID networkId { get; private set; }
        public NetworkAccessToken accessToken { get; private set; }
        public NodeID nodeId { get; private set; }
        public bool usingRelay { get; private set; }

        internal MatchInfo(NetworkMatch.Match m, NodeID node)
        {
            // The address and port are always localhost and 7777 in this stub, whereas UNet's
            // MatchInfo takes them from the match maker's response.
            address = "localhost"; port = 7777; domain = m.domain; networkId = m.id;
            accessToken = new NetworkAccessToken(); nodeId = node; usingRelay = true;
        }
    }

    public class MatchInfoSnapshot
    {
    }

    public class NetworkMatch : MonoBehaviour
    {
        public delegate void BasicResponseDelegate(bool success, string extendedInfo);
        public delegate void DataResponseDelegate<T>(bool success, string extendedInfo, T responseData);

        internal class Match
        {
            public NetworkID id;
            public string name, password;
            public uint size;
            public bool listed;
            public int domain;
            public readonly List<NodeID> nodes = new List<NodeID>();
        }

        static readonly Dictionary<NetworkID, Match> s_Matches = new Dictionary<NetworkID, Match>();
        static ulong s_NextId = 1;
        static ushort s_NextNode = 1;

        internal static void Reset() { s_Matches.Clear(); s_NextId = 1; s_NextNode = 1; }

        internal static MatchInfo Create(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, int requestDomain)
        {
            var m = new Match { id = (NetworkID)s_NextId++, name = matchName, size = matchSize, listed = matchAdvertise, password = matchPassword ?? string.Empty, domain = requestDomain };
            s_Matches[m.id] = m;
            return Enter(m);
        }

        static MatchInfo Enter(Match m)
        {
            var node = (NodeID)s_NextNode++;
            m.nodes.Add(node);
            return new MatchInfo(m, node);
        }

        Coroutine Reply(Action answer) { return StartCoroutine(NextFrame(answer)); }
        static IEnumerator NextFrame(Action answer) { yield return null; answer(); }

        /// <summary>
        /// The match is stored at once and only the callback waits a frame. Here and in JoinMatch,
        /// both client addresses and the Elo score are ignored, whereas UNet sends them to its
        /// match maker service.
        /// </summary>
        public Coroutine CreateMatch(string matchName, uint matchSize, bool matchAdvertise, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForMatch, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            MatchInfo info = Create(matchName, matchSize, matchAdvertise, matchPassword, requestDomain);
            return Reply(() => { if (callback != null) callback(true, string.Empty, info); });
        }

        public Coroutine JoinMatch(NetworkID netId, string matchPassword, string publicClientAddress, string privateClientAddress, int eloScoreForClient, int requestDomain, DataResponseDelegate<MatchInfo> callback)
        {
            Match m;
            string error = null;
            if (!s_Matches.TryGetValue(netId, out m) || m.domain != requestDomain) error = "Match not found";
            else if (m.password != (matchPassword ?? string.Empty)) error = "Wrong password";
            else if (m.nodes.Count >= m.size) error = "Match is full";
            MatchInfo info = error == null ? Enter(m) : null;
            return Reply(() => { if (callback != null) callback(error == null, error ?? string.Empty, info); });
        }

        public Coroutine DestroyMatch(NetworkID netId, int requestDomain, BasicResponseDelegate callback)
        {
            bool found = s_Matches.Remove(netId);
            return Reply(() => { if (callback != null) callback(found, found ? string.Empty : "Match not found"); });
        }

        public Coroutine DropConnection(NetworkID netId, NodeID dropNodeId, int requestDomain, BasicResponseDelegate callback)
        {
            Match m;
            bool found = s_Matches.TryGetValue(netId, out m) && m.nodes.Remove(dropNodeId);
            if (found && m.nodes.Count == 0) s_Matches.Remove(netId);
            return Reply(() => { if (callback != null) callback(found, found ? string.Empty : "Connection not found"); });
        }
    }
}
