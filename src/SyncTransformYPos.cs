/*
 * Keeps an object's height in step across the network while x and z stay local. The instance with
 * authority sends its y every FixedUpdate as a command. The server stores it in syncY through
 * NetworksyncY, which marks dirty bit 1 so OnSerialize sends it to clients; OnDeserialize reads it
 * back in the same order. Every instance without authority eases its y toward syncY each frame.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public class SyncTransformYPos : NetworkBehaviour
{
    [SyncVar] private float syncY;
    [SerializeField] private Transform thisTransform;
    /// <summary>
    /// Command id written into outgoing command messages. The static constructor sets it and
    /// registers the handler under the same value, so both sides match.
    /// </summary>
    private static int kCmdCmdProvidePositionToServer;
    public float lerpRate = 5;

	void Update ()
    {
        LerpValues();
    }

    private void FixedUpdate()
    {
        TransmitPosition();
    }

    void LerpValues()
    {
        if (!hasAuthority)
        {
            OrdinaryLerping();
        }
    }

    void OrdinaryLerping()
    {
        // Each frame moves lerpRate times deltaTime of the remaining gap: with lerpRate 5 and a
        // 0.02 s frame that is 10 percent, so y approaches syncY smoothly instead of jumping.
        thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(thisTransform.position.x, syncY, thisTransform.position.z), Time.deltaTime * lerpRate);
    }

    [Command] void CmdProvidePositionToServer(float yPos)
    {
        NetworksyncY = yPos;
    }


    [ClientCallback]
    void TransmitPosition()
    {
        // ClientCallback keeps this to clients. It also returns early when no client is active,
        // and only the authority instance sends.
        if (!NetworkClient.active)
            return;
        if (hasAuthority)
        {
            CallCmdProvidePositionToServer(thisTransform.position.y);
        }
    }

    #region UNetWeaver
    private void UNetVersion()
    {

    }
    public float NetworksyncY
    {
        get
        {
            return syncY;
        }
        [param: In]
        set
        {
            // Bit 1u marks syncY as changed for the next OnSerialize.
            SetSyncVar(value, ref syncY, 1u);
        }
    }

    protected static void InvokeCmdCmdProvidePositionToServer(NetworkBehaviour obj, NetworkReader reader)
    {
        // Commands run only on the server; the float is read in the same order
        // CallCmdProvidePositionToServer wrote it.
        if (!NetworkServer.active)
        {
            Debug.LogError("Command CmdProvidePositionToServer called on client.");
            return;
        }
        ((SyncTransformYPos)obj).CmdProvidePositionToServer(reader.ReadSingle());
    }

    public void CallCmdProvidePositionToServer(float yPos)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("Command function CmdProvidePositionToServer called on server.");
            return;
        }
        // On a host the server is local, so the command runs directly without building a message.
        if (base.isServer)
        {
            this.CmdProvidePositionToServer(yPos);
            return;
        }
        // Builds the command message from two shorts, the packed command id, this object's netId
        // and then y, and sends it on channel 0.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)((ushort)5));
        networkWriter.WritePackedUInt32((uint)kCmdCmdProvidePositionToServer);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(yPos);
        SendCommandInternal(networkWriter, 0, "CmdProvidePositionToServer");
    }

    static SyncTransformYPos()
    {
        kCmdCmdProvidePositionToServer = -532077028;
        NetworkBehaviour.RegisterCommandDelegate(typeof(SyncTransformYPos), kCmdCmdProvidePositionToServer, new NetworkBehaviour.CmdDelegate(InvokeCmdCmdProvidePositionToServer));
        NetworkCRC.RegisterBehaviour("SyncTransformYPos", 0);
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // A full update writes syncY with no mask, matching OnDeserialize's initialState path.
        // Otherwise the dirty mask is always written, followed by syncY only when bit 1 is set.
        // Dirty bits 1 write mask 1 plus the float and return true; dirty bits 0 write only the
        // mask and return false.
        if (forceAll)
        {
            writer.Write(syncY);
            return true;
        }
        bool flag = false;
        if ((base.syncVarDirtyBits & 1u) != 0u)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncY);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return flag;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            syncY = reader.ReadSingle();
            return;
        }
        // Reads the mask first, then syncY only when bit 1 is set, mirroring OnSerialize.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            syncY = reader.ReadSingle();
        }
    }
    #endregion
}
