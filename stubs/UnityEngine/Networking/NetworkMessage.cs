// Stand-in for UNet's messages: MessageBase, NetworkMessage, its handler delegate and the system
// message types. A message without its own Serialize/Deserialize (UNet's weaver wrote those) goes
// as JSON of its public fields.
namespace UnityEngine.Networking
{
    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { writer.Write(JsonUtility.ToJson(this)); }
        public virtual void Deserialize(NetworkReader reader) { JsonUtility.FromJsonOverwrite(reader.ReadString(), this); }
    }

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class MsgType
    {
        public const short Connect = 32;
        public const short Disconnect = 33;
        public const short AddPlayer = 37;
        public const short Highest = 47;
    }
}
