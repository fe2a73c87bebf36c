// Stand-in for UNet's NetworkIdentity: the networked object's id and roles. NetworkServer.Spawn
// gives it a netId; in this one process the host's objects are server and client objects at once.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine.Networking
{
    [DisallowMultipleComponent]
    public sealed class NetworkIdentity : MonoBehaviour
    {
        [SerializeField] bool m_ServerOnly;
        [SerializeField] bool m_LocalPlayerAuthority;

        internal NetworkInstanceId m_NetId;
        internal bool m_IsServer, m_IsClient, m_IsLocalPlayer;
        internal short m_PlayerControllerId = -1;
        internal NetworkConnection m_ConnectionToClient, m_ConnectionToServer, m_ClientAuthorityOwner;
        internal List<NetworkConnection> m_Observers;
        internal NetworkBehaviour[] m_Behaviours = new NetworkBehaviour[0];

        public NetworkInstanceId netId { get { return m_NetId; } }
        public bool isServer { get { return m_IsServer && NetworkServer.active; } }
        public bool isLocalPlayer { get { return m_IsLocalPlayer; } }
        /// <summary>The local player and objects given to a client own themselves; the server owns the rest.</summary>
        public bool hasAuthority { get { return m_IsLocalPlayer || m_ClientAuthorityOwner != null || (isServer && !m_LocalPlayerAuthority); } }
        public bool serverOnly { get { return m_ServerOnly; } }
        public NetworkConnection connectionToClient { get { return m_ConnectionToClient; } }
        /// <summary>The connections that see this object: null until it is spawned on the server.</summary>
        public ReadOnlyCollection<NetworkConnection> observers { get { return m_Observers == null ? null : m_Observers.AsReadOnly(); } }

        void OnDestroy() { NetworkServer.Unspawn(this); }
    }
}
