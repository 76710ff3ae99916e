using System;
using System.Net;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a network link. A connection-oriented link is a TCP connection; otherwise the
    /// commands go as UDP datagrams to the address and port.
    /// </summary>
    [Serializable]
    public class SocketCommSettings : CommSettings
    {
        public SocketCommSettings(IPAddress ipAddress, int port)
            : this(ipAddress, port, true)
        {
        }

        public SocketCommSettings(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(CommMode.Socket)
        {
            IPAddress = ipAddress;
            Port = port;
            IsConnectionOriented = isConnectionOriented;
            SocketConnectTimeout = TimeSpan.FromMilliseconds(3000);
        }

        /// <summary>
        /// Link whose reads wait <paramref name="readTimeout"/> milliseconds.
        /// </summary>
        public SocketCommSettings(IPAddress ipAddress, int port, bool isConnectionOriented, int readTimeout)
            : this(ipAddress, port, isConnectionOriented)
        {
            ReadTimeout = readTimeout;
        }

        public IPAddress IPAddress { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// True for TCP, false for UDP.
        /// </summary>
        public bool IsConnectionOriented { get; set; }

        /// <summary>
        /// How long one connect attempt may take.
        /// </summary>
        public TimeSpan SocketConnectTimeout { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", IPAddress, Port);
        }
    }
}
