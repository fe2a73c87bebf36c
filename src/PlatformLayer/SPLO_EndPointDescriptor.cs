using System.Net;

namespace PlatformLayer
{
    /// <summary>
    /// An IP address and port from which PL_OnlineManager builds a network endpoint. Invalid has no
    /// address.
    /// </summary>
    public struct SPLO_EndPointDescriptor
    {
        private byte[] _abyIPAddress;
        private int _iPort;

        public SPLO_EndPointDescriptor(byte[] abyIPAddress, int iPort)
        {
            _abyIPAddress = abyIPAddress;
            _iPort = iPort;
        }

        public static readonly SPLO_EndPointDescriptor Invalid = new SPLO_EndPointDescriptor(null, -1);

        /// <summary>
        /// This machine's loopback address on the given port.
        /// </summary>
        public static SPLO_EndPointDescriptor CreateLoopbackDescriptor(int iPort)
        {
            return new SPLO_EndPointDescriptor(IPAddress.Loopback.GetAddressBytes(), iPort);
        }

        public bool IsValid()
        {
            return _abyIPAddress != null && _iPort >= 0;
        }

        public byte[] GetIPAddress()
        {
            return _abyIPAddress;
        }

        public int GetPort()
        {
            return _iPort;
        }
    }
}
