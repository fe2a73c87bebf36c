// Stand-in for UNet's NetworkManager: keeps its singleton; StartHost/StartServer/StartClient and the
// Stop calls set the flags, call the virtual callbacks that the game overrides and switch to the
// onlineScene/offlineScene, keeping the scene load in s_LoadingSceneAsync while it runs. One process
// plays host, server and client; no socket is opened.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine.Networking.Match;
using UnityEngine.SceneManagement;

namespace UnityEngine.Networking
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static string networkSceneName = string.Empty;
        internal static AsyncOperation s_LoadingSceneAsync;

        public string networkAddress = "localhost";
        public int networkPort = 7777;
        public bool dontDestroyOnLoad = true;
        public string offlineScene = string.Empty;
        public string onlineScene = string.Empty;
        public GameObject playerPrefab;
        public bool autoCreatePlayer = true;
        public List<GameObject> spawnPrefabs = new List<GameObject>();
        public string matchName = "default";
        public uint matchSize = 4;

        public NetworkClient client;
        public NetworkMatch matchMaker;
        public MatchInfo matchInfo;
        public EndPoint secureTunnelEndpoint;
        public bool isNetworkActive;

        void Awake() { InitializeSingleton(); }

        void InitializeSingleton()
        {
            if (singleton == this) return;
            if (dontDestroyOnLoad && singleton != null)
            {
                Debug.Log("Multiple NetworkManagers detected in the scene. Only one NetworkManager can exist at a time. The duplicate NetworkManager will not be used.");
                Destroy(gameObject);
                return;
            }
            singleton = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }

        // ---- starting and stopping ----
        public bool StartServer()
        {
            InitializeSingleton();
            OnStartServer();
            // The result of Listen is not checked, so StartServer always returns true in this
            // stub, while UNet returns false when listening fails.
            NetworkServer.Listen(networkPort);
            NetworkServer.RegisterHandler(MsgType.Connect, m => OnServerConnect(m.conn));
            NetworkServer.RegisterHandler(MsgType.Disconnect, m => OnServerDisconnect(m.conn));
            NetworkServer.RegisterHandler(MsgType.AddPlayer, m => OnServerAddPlayer(m.conn, m.ReadMessage<ClientScene.AddPlayerMessage>().playerControllerId));
            isNetworkActive = true;
            if (!string.IsNullOrEmpty(onlineScene) && onlineScene != SceneManager.GetActiveScene().name && onlineScene != offlineScene)
                ServerChangeScene(onlineScene);
            else NetworkServer.SpawnObjects();
            return true;
        }

        public NetworkClient StartHost(MatchInfo info) { matchInfo = info; return StartHost(); }
        public virtual NetworkClient StartHost()
        {
            OnStartHost();
            if (!StartServer()) return null;
            client = NewClient();
            client.Open();
            OnStartClient(client);
            client.RaiseConnect();
            return client;
        }

        public NetworkClient StartClient(MatchInfo info) { matchInfo = info; return StartClient(); }
        public NetworkClient StartClient()
        {
            InitializeSingleton();
            isNetworkActive = true;
            client = NewClient();
            OnStartClient(client);
            client.Open();
            client.RaiseConnect();
            // UNet's client loads the online scene when the server's scene message arrives. This
            // stub loads it here itself when no server runs in this process.
            if (!NetworkServer.active && !string.IsNullOrEmpty(onlineScene) && onlineScene != networkSceneName)
                ChangeScene(onlineScene);
            return client;
        }

        NetworkClient NewClient()
        {
            var c = new NetworkClient();
            c.RegisterHandler(MsgType.Connect, m => OnClientConnect(m.conn));
            c.RegisterHandler(MsgType.Disconnect, m => OnClientDisconnect(m.conn));
            return c;
        }

        public void StopHost()
        {
            OnStopHost();
            StopServer();
            StopClient();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            OnStopServer();
            NetworkServer.Shutdown();
            isNetworkActive = false;
            if (matchMaker != null && matchInfo != null)
            {
                matchMaker.DestroyMatch(matchInfo.networkId, 0, null);
                matchInfo = null;
            }
            ChangeToOffline();
        }

        public void StopClient()
        {
            OnStopClient();
            if (client != null)
            {
                client.Shutdown();
                client = null;
            }
            if (matchMaker != null && matchInfo != null)
            {
                matchMaker.DropConnection(matchInfo.networkId, matchInfo.nodeId, 0, null);
                matchInfo = null;
            }
            isNetworkActive = false;
            ChangeToOffline();
        }

        void ChangeToOffline()
        {
            if (!string.IsNullOrEmpty(offlineScene) && offlineScene != networkSceneName) ChangeScene(offlineScene);
        }

        public void StartMatchMaker() { matchMaker = gameObject.AddComponent<NetworkMatch>(); }

        // ---- scenes ----
        public virtual void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            // In this stub, the scene only loads in this process. UNet's ServerChangeScene also
            // marks every client as not ready and sends them a scene message.
            ChangeScene(newSceneName);
        }

        void ChangeScene(string sceneName)
        {
            networkSceneName = sceneName;
            s_LoadingSceneAsync = SceneManager.LoadSceneAsync(sceneName);
            s_LoadingSceneAsync.completed += op => FinishLoadScene();
        }

        void FinishLoadScene()
        {
            s_LoadingSceneAsync = null;
            if (NetworkServer.active)
            {
                NetworkServer.SpawnObjects();
                OnServerSceneChanged(networkSceneName);
            }
            if (client != null && client.isConnected) OnClientSceneChanged(client.connection);
        }

        // ---- callbacks ----
        public virtual void OnServerConnect(NetworkConnection conn) { }
        /// <summary>
        /// Empty in this stub. UNet's default destroys the players of the disconnected connection.
        /// </summary>
        public virtual void OnServerDisconnect(NetworkConnection conn) { }
        public virtual void OnServerSceneChanged(string sceneName) { }

        /// <summary>Makes the player from playerPrefab for the connection.</summary>
        public virtual void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager. Please setup a PlayerPrefab object.");
                return;
            }
            if (playerPrefab.GetComponent<NetworkIdentity>() == null)
            {
                Debug.LogError("The PlayerPrefab does not have a NetworkIdentity. Please add a NetworkIdentity to the player prefab.");
                return;
            }
            if (conn.playerControllers.Any(p => p.playerControllerId == playerControllerId && p.gameObject != null))
            {
                Debug.LogError("There is already a player at that playerControllerId for this connections.");
                return;
            }
            // The player always appears at the origin in this stub. UNet places it at a registered
            // NetworkStartPosition when there is one.
            var player = (GameObject)Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            NetworkServer.AddPlayerForConnection(conn, player, playerControllerId);
        }

        /// <summary>Without a scene to switch to, the client gets ready and asks for its player now.</summary>
        public virtual void OnClientConnect(NetworkConnection conn)
        {
            if (string.IsNullOrEmpty(onlineScene) || onlineScene == offlineScene)
            {
                ClientScene.Ready(conn);
                if (autoCreatePlayer) ClientScene.AddPlayer(conn, 0);
            }
        }

        public virtual void OnClientDisconnect(NetworkConnection conn) { StopClient(); }

        public virtual void OnClientSceneChanged(NetworkConnection conn)
        {
            ClientScene.Ready(conn);
            if (autoCreatePlayer && (conn.m_Peer == null || conn.m_Peer.playerControllers.Count == 0)) ClientScene.AddPlayer(conn, 0);
        }

        public virtual void OnStartHost() { }
        public virtual void OnStartServer() { }
        public virtual void OnStartClient(NetworkClient client) { }
        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
