// Stand-in for UNet's NetworkClient. Connecting succeeds at once and opens no socket: to this
// process's NetworkServer when it is active (a host), else to a server that is not here.
using System.Collections.Generic;
using System.Net;

namespace UnityEngine.Networking
{
    public class NetworkClient
    {
        static readonly List<NetworkClient> s_Clients = new List<NetworkClient>();
        internal readonly Dictionary<short, NetworkMessageDelegate> m_Handlers = new Dictionary<short, NetworkMessageDelegate>();

        public static bool active { get; private set; }
        public NetworkConnection connection { get; private set; }
        public bool isConnected { get { return connection != null && connection.isConnected; } }

        public NetworkClient() { s_Clients.Add(this); }

        public void RegisterHandler(short msgType, NetworkMessageDelegate handler) { m_Handlers[msgType] = handler; }

        public void Connect(Match.MatchInfo matchInfo) { Open(); RaiseConnect(); }

        /// <summary>Makes the connection (the server side hears of it first); RaiseConnect tells this client.</summary>
        internal void Open()
        {
            Disconnect();
            active = true;
            connection = new NetworkConnection { address = "localhost", isConnected = true, m_Receiver = NetworkServer.s_Handlers };
            if (NetworkServer.active) NetworkServer.AddConnection(connection, m_Handlers);
        }

        internal void RaiseConnect() { NetworkServer.Deliver(m_Handlers, MsgType.Connect, connection, null); }

        public void Disconnect()
        {
            if (connection == null) return;
            connection.isConnected = false;
            if (connection.m_Peer != null) NetworkServer.RemoveConnection(connection.m_Peer);
            connection = null;
        }

        internal void Lost()
        {
            NetworkConnection conn = connection;
            if (conn == null) return;
            conn.isConnected = false;
            NetworkServer.Deliver(m_Handlers, MsgType.Disconnect, conn, null);
        }

        public void Shutdown()
        {
            Disconnect();
            s_Clients.Remove(this);
            if (s_Clients.Count == 0) active = false;
        }

        internal static void Reset() { s_Clients.Clear(); active = false; }
    }
}
