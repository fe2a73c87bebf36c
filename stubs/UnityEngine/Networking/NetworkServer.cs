// Stand-in for UNet's NetworkServer, ClientScene, NetworkConnection and PlayerController. The server
// runs in this process; its connections are to NetworkClients of this process; Spawn hands out netIds.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        static readonly Dictionary<NetworkInstanceId, NetworkIdentity> s_Objects = new Dictionary<NetworkInstanceId, NetworkIdentity>();
        static readonly List<NetworkConnection> s_Connections = new List<NetworkConnection>();
        internal static readonly Dictionary<short, NetworkMessageDelegate> s_Handlers = new Dictionary<short, NetworkMessageDelegate>();
        static uint s_NextNetId = 1;
        static int s_NextConnectionId;

        public static bool active { get; private set; }

        /// <summary>
        /// No socket is opened and the port is ignored; only active is set. UNet's Listen binds the
        /// port.
        /// </summary>
        public static bool Listen(int serverPort) { active = true; return true; }
        public static bool Listen(Match.MatchInfo matchInfo, int listenPort) { active = true; return true; }

        /// <summary>Stops serving: connections and handlers go, spawned objects stay in the scene but are no longer server objects.</summary>
        public static void Shutdown()
        {
            active = false;
            foreach (NetworkIdentity id in s_Objects.Values) id.m_IsServer = false;
            s_Objects.Clear();
            s_Connections.Clear();
            s_Handlers.Clear();
        }

        internal static void Reset() { Shutdown(); s_NextNetId = 1; s_NextConnectionId = 0; }

        public static void RegisterHandler(short msgType, NetworkMessageDelegate handler) { s_Handlers[msgType] = handler; }

        internal static NetworkConnection AddConnection(NetworkConnection toServer, Dictionary<short, NetworkMessageDelegate> clientHandlers)
        {
            var conn = new NetworkConnection { connectionId = s_NextConnectionId++, address = "localClient", isConnected = true, m_Peer = toServer, m_Receiver = clientHandlers };
            toServer.m_Peer = conn;
            s_Connections.Add(conn);
            Deliver(s_Handlers, MsgType.Connect, conn, null);
            return conn;
        }

        internal static void RemoveConnection(NetworkConnection conn)
        {
            if (!s_Connections.Remove(conn)) return;
            conn.isConnected = false;
            Deliver(s_Handlers, MsgType.Disconnect, conn, null);
        }

        internal static void Deliver(Dictionary<short, NetworkMessageDelegate> handlers, short msgType, NetworkConnection conn, NetworkReader reader)
        {
            NetworkMessageDelegate handler;
            if (handlers != null && handlers.TryGetValue(msgType, out handler))
                handler(new NetworkMessage { msgType = msgType, conn = conn, reader = reader });
        }

        /// <summary>Gives the object a netId and starts it on the server and, in a host, on the local client.</summary>
        public static void Spawn(GameObject obj)
        {
            if (!active)
            {
                Debug.LogError("SpawnObject for " + obj + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("SpawnObject " + obj + " has no NetworkIdentity. Please add a NetworkIdentity to " + obj);
                return;
            }
            if (id.m_IsServer) return;
            id.m_NetId = new NetworkInstanceId(s_NextNetId++);
            id.m_IsServer = true;
            id.m_Behaviours = obj.GetComponents<NetworkBehaviour>();
            id.m_Observers = s_Connections.Where(c => c.isReady).ToList();
            s_Objects[id.m_NetId] = id;
            foreach (NetworkBehaviour b in id.m_Behaviours) b.OnStartServer();
            // The first connection is taken as the host's local client. Other connections get no
            // spawn message, unlike UNet, which sends one to each observer.
            NetworkConnection local = s_Connections.FirstOrDefault();
            if (local != null && !id.serverOnly)
            {
                id.m_IsClient = true;
                id.m_ConnectionToServer = local.m_Peer;
                foreach (NetworkBehaviour b in id.m_Behaviours) b.OnStartClient();
                if (id.m_IsLocalPlayer)
                    foreach (NetworkBehaviour b in id.m_Behaviours) b.OnStartLocalPlayer();
            }
        }

        public static bool SpawnWithClientAuthority(GameObject obj, NetworkConnection conn)
        {
            Spawn(obj);
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id == null || !id.m_IsServer) return false;
            id.m_ClientAuthorityOwner = conn;
            return true;
        }

        /// <summary>Spawns the scene's networked objects that are not spawned yet.</summary>
        public static bool SpawnObjects()
        {
            if (!active) return false;
            foreach (NetworkIdentity id in Object.FindObjectsOfType<NetworkIdentity>())
                if (!id.m_IsServer) Spawn(id.gameObject);
            return true;
        }

        public static void Destroy(GameObject obj)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id != null) Unspawn(id);
            Object.Destroy(obj);
        }

        internal static void Unspawn(NetworkIdentity id)
        {
            NetworkIdentity known;
            if (!s_Objects.TryGetValue(id.m_NetId, out known) || !ReferenceEquals(known, id)) return;
            s_Objects.Remove(id.m_NetId);
            if (id.m_IsClient)
                foreach (NetworkBehaviour b in id.m_Behaviours) b.OnNetworkDestroy();
        }

        public static GameObject FindLocalObject(NetworkInstanceId netId)
        {
            NetworkIdentity id;
            return s_Objects.TryGetValue(netId, out id) && id != null ? id.gameObject : null;
        }

        /// <summary>Makes the object the connection's player (the local player: the connections are this process's) and spawns it.</summary>
        public static bool AddPlayerForConnection(NetworkConnection conn, GameObject player, short playerControllerId)
        {
            NetworkIdentity id = player.GetComponent<NetworkIdentity>();
            if (id == null)
            {
                Debug.LogError("AddPlayer: playerGameObject has no NetworkIdentity. Please add a NetworkIdentity to " + player);
                return false;
            }
            conn.playerControllers.RemoveAll(p => p.playerControllerId == playerControllerId);
            conn.playerControllers.Add(new PlayerController { playerControllerId = playerControllerId, gameObject = player, unetView = id });
            id.m_ConnectionToClient = conn;
            id.m_PlayerControllerId = playerControllerId;
            id.m_IsLocalPlayer = true;
            if (id.m_IsServer)
                foreach (NetworkBehaviour b in id.m_Behaviours) b.OnStartLocalPlayer();
            else Spawn(player);
            return true;
        }
    }

    public static class ClientScene
    {
        /// <summary>
        /// Client and server share one object table here, so an object unspawned on the server is
        /// gone for the client too. UNet keeps a separate table on the client.
        /// </summary>
        public static GameObject FindLocalObject(NetworkInstanceId netId) { return NetworkServer.FindLocalObject(netId); }

        /// <summary>
        /// Both ends are flagged ready directly. No Ready message is sent, so a server handler for
        /// it never runs, unlike UNet, which sends one to the server.
        /// </summary>
        public static bool Ready(NetworkConnection conn)
        {
            conn.isReady = true;
            if (conn.m_Peer != null) conn.m_Peer.isReady = true;
            return true;
        }

        /// <summary>Asks the server for a player object (the server's NetworkManager.OnServerAddPlayer makes it).</summary>
        public static bool AddPlayer(NetworkConnection readyConn, short playerControllerId)
        {
            return readyConn.Send(MsgType.AddPlayer, new AddPlayerMessage { playerControllerId = playerControllerId });
        }

        internal class AddPlayerMessage : MessageBase
        {
            public short playerControllerId;
            public override void Serialize(NetworkWriter writer) { writer.Write(playerControllerId); }
            public override void Deserialize(NetworkReader reader) { playerControllerId = reader.ReadInt16(); }
        }
    }

    public class PlayerController
    {
        public short playerControllerId = -1;
        public NetworkIdentity unetView;
        public GameObject gameObject;
    }

    public class NetworkConnection
    {
        public int hostId;
        public int connectionId;
        public string address;
        public bool isReady;
        public bool isConnected;
        public readonly List<PlayerController> playerControllers = new List<PlayerController>();
        internal NetworkConnection m_Peer;
        internal Dictionary<short, NetworkMessageDelegate> m_Receiver;

        /// <summary>Hands the message to the other end's handler in this process; a remote end (none here) takes it silently.</summary>
        public virtual bool Send(short msgType, MessageBase msg)
        {
            if (!isConnected) return false;
            var writer = new NetworkWriter();
            msg.Serialize(writer);
            if (m_Peer != null) NetworkServer.Deliver(m_Receiver, msgType, m_Peer, new NetworkReader(writer));
            return true;
        }

        public override string ToString() { return "hostId: " + hostId + " connectionId: " + connectionId + " isReady: " + isReady; }
    }
}
