// Stand-in for UNet's NetworkWriter and NetworkReader: a real little-endian byte buffer (packed
// integers as 7-bit groups, strings as a ushort byte count and UTF-8).
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class NetworkWriter
    {
        readonly MemoryStream m_Stream = new MemoryStream();
        readonly BinaryWriter m_Out;

        public NetworkWriter() { m_Out = new BinaryWriter(m_Stream); }
        public byte[] ToArray() { m_Out.Flush(); return m_Stream.ToArray(); }

        public void Write(short value) { m_Out.Write(value); }
        public void Write(float value) { m_Out.Write(value); }
        public void Write(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            m_Out.Write((ushort)bytes.Length);
            m_Out.Write(bytes);
        }
        public void Write(NetworkInstanceId value) { WritePackedUInt32(value.Value); }
        public void WritePackedUInt32(uint value) { WritePackedUInt64(value); }
        /// <summary>
        /// Seven bits go in each byte, lowest group first, with the high bit set while more follow,
        /// so 300 gives 0xAC 0x02. UNet's own packed integers use a different byte layout, so these
        /// bytes do not match a real UNet stream.
        /// </summary>
        void WritePackedUInt64(ulong value)
        {
            do
            {
                byte b = (byte)(value & 0x7F);
                value >>= 7;
                m_Out.Write(value != 0 ? (byte)(b | 0x80) : b);
            } while (value != 0);
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader m_In;

        public NetworkReader(byte[] buffer) { m_In = new BinaryReader(new MemoryStream(buffer)); }
        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public short ReadInt16() { return m_In.ReadInt16(); }
        public float ReadSingle() { return m_In.ReadSingle(); }
        public string ReadString() { return Encoding.UTF8.GetString(m_In.ReadBytes(m_In.ReadUInt16())); }
        public NetworkInstanceId ReadNetworkId() { return new NetworkInstanceId(ReadPackedUInt32()); }
        public uint ReadPackedUInt32() { return (uint)ReadPackedUInt64(); }
        ulong ReadPackedUInt64()
        {
            ulong value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = m_In.ReadByte();
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0) return value;
            }
        }
    }
}
