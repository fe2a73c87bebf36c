// Stand-in for UNet's NetworkDiscovery: LAN broadcasts kept in this process. A discovery started
// as server sends its broadcastData every broadcastInterval ms (from its Update) to the discovery
// objects started as client with the same port, key and version; each receives it in its own
// Update as OnReceivedBroadcast(address, data). The sender's address is a loopback one, fixed per
// object (127.0.0.1 for the first to broadcast, then .2, ...). No socket is opened.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public struct NetworkBroadcastResult
    {
        public string serverAddress;
        public byte[] broadcastData;
    }

    public class NetworkDiscovery : MonoBehaviour
    {
        static readonly List<NetworkDiscovery> s_Running = new List<NetworkDiscovery>();
        static int s_NextHostId, s_NextAddress = 1;

        public int broadcastPort = 47777;
        public int broadcastKey = 2222;
        public int broadcastVersion = 1;
        public int broadcastSubVersion = 1;
        public int broadcastInterval = 1000;
        public string broadcastData = "HELLO";

        int m_HostId = -1;
        bool m_Running, m_IsServer, m_IsClient;
        string m_Address, m_Sending;
        float m_NextSend;
        readonly Queue<KeyValuePair<string, string>> m_Inbox = new Queue<KeyValuePair<string, string>>();
        Dictionary<string, NetworkBroadcastResult> m_BroadcastsReceived;

        public bool running { get { return m_Running; } }

        public bool Initialize()
        {
            m_BroadcastsReceived = new Dictionary<string, NetworkBroadcastResult>();
            return true;
        }

        public bool StartAsClient() { return Begin(false); }

        /// <summary>Broadcasts broadcastData as it is now, first on the next Update.</summary>
        public bool StartAsServer() { return Begin(true); }

        bool Begin(bool server)
        {
            if (m_HostId != -1 || m_Running)
            {
                Debug.LogWarning("NetworkDiscovery " + (server ? "StartAsServer" : "StartAsClient") + " already started");
                return false;
            }
            m_HostId = s_NextHostId++;
            m_Running = true;
            m_IsServer = server;
            m_IsClient = !server;
            if (server)
            {
                if (m_Address == null) m_Address = "127.0.0." + s_NextAddress++;
                m_Sending = broadcastData;
                m_NextSend = 0f;
            }
            s_Running.Add(this);
            return true;
        }

        public void StopBroadcast()
        {
            if (m_HostId == -1)
            {
                Debug.LogError("NetworkDiscovery StopBroadcast not initialized");
                return;
            }
            s_Running.Remove(this);
            m_Inbox.Clear();
            m_HostId = -1;
            m_Running = m_IsServer = m_IsClient = false;
        }

        public virtual void OnReceivedBroadcast(string fromAddress, string data) { }

        void Update()
        {
            if (m_IsServer && Time.realtimeSinceStartup >= m_NextSend)
            {
                m_NextSend = Time.realtimeSinceStartup + broadcastInterval / 1000f;
                foreach (NetworkDiscovery d in s_Running)
                    if (d.m_IsClient && d.broadcastPort == broadcastPort && d.broadcastKey == broadcastKey && d.broadcastVersion == broadcastVersion && d.broadcastSubVersion == broadcastSubVersion)
                        d.m_Inbox.Enqueue(new KeyValuePair<string, string>(m_Address, m_Sending));
            }
            while (m_IsClient && m_Inbox.Count > 0)
            {
                KeyValuePair<string, string> b = m_Inbox.Dequeue();
                if (m_BroadcastsReceived != null) m_BroadcastsReceived[b.Key] = new NetworkBroadcastResult { serverAddress = b.Key, broadcastData = Encoding.UTF8.GetBytes(b.Value) };
                OnReceivedBroadcast(b.Key, b.Value);
            }
        }

        void OnDestroy() { s_Running.Remove(this); }

        internal static void Reset() { s_Running.Clear(); s_NextHostId = 0; s_NextAddress = 1; }
    }
}
