// Stand-in for UNet's NetworkBehaviour: the roles of its object's NetworkIdentity, the start
// callbacks, and the members that UNet's weaver-generated code calls (SetSyncVar, dirty bits, a
// command sent through SendCommandInternal runs at once on this object).
using System;
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class NetworkBehaviour : MonoBehaviour
    {
        public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader);
        static readonly Dictionary<int, CmdDelegate> s_Commands = new Dictionary<int, CmdDelegate>();

        uint m_SyncVarDirtyBits;
        NetworkIdentity m_MyView;
        bool m_Warned;

        NetworkIdentity myView
        {
            get
            {
                if (m_MyView == null) m_MyView = GetComponent<NetworkIdentity>();
                if (m_MyView == null && !m_Warned)
                {
                    m_Warned = true;
                    Debug.LogError("There is no NetworkIdentity on this object. Please add one.");
                }
                return m_MyView;
            }
        }

        public bool isServer { get { NetworkIdentity v = myView; return v != null && v.isServer; } }
        public bool isLocalPlayer { get { NetworkIdentity v = myView; return v != null && v.isLocalPlayer; } }
        public bool hasAuthority { get { NetworkIdentity v = myView; return v != null && v.hasAuthority; } }
        public NetworkInstanceId netId { get { NetworkIdentity v = myView; return v != null ? v.netId : NetworkInstanceId.Zero; } }
        public NetworkConnection connectionToClient { get { NetworkIdentity v = myView; return v != null ? v.connectionToClient : null; } }

        public virtual void OnStartServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnNetworkDestroy() { }
        public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
        public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

        protected uint syncVarDirtyBits { get { return m_SyncVarDirtyBits; } }
        public void SetDirtyBit(uint dirtyBit) { m_SyncVarDirtyBits |= dirtyBit; }

        protected void SetSyncVar<T>(T value, ref T fieldValue, uint dirtyBit)
        {
            if (EqualityComparer<T>.Default.Equals(value, fieldValue)) return;
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        protected static void RegisterCommandDelegate(Type invokeClass, int cmdHash, CmdDelegate func) { s_Commands[cmdHash] = func; }

        /// <summary>No message goes anywhere: the command written by the weaver's code (two shorts, the
        /// packed command hash, the netId, the arguments) runs at once on this object.</summary>
        protected void SendCommandInternal(NetworkWriter writer, int channelId, string cmdName)
        {
            var reader = new NetworkReader(writer);
            reader.ReadInt16();
            reader.ReadInt16();
            int hash = (int)reader.ReadPackedUInt32();
            reader.ReadNetworkId();
            CmdDelegate cmd;
            if (s_Commands.TryGetValue(hash, out cmd)) cmd(this, reader);
            else Debug.LogError("Command " + cmdName + " is not registered.");
        }
    }

    /// <summary>UNet's table of script checksums: nothing is checked here.</summary>
    public static class NetworkCRC
    {
        public static void RegisterBehaviour(string name, int channel) { }
    }
}
