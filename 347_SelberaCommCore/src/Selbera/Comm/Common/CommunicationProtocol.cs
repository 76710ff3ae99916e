using System;

namespace Selbera.Comm.Common
{
    /// <summary>
    /// The link a controller takes its CPPI commands on.
    /// </summary>
    [Serializable]
    public enum CommunicationProtocol
    {
        /// <summary>CPPI over the serial line.</summary>
        nCPPI_UART,
        /// <summary>CPPI over TCP/IP.</summary>
        nCPPI_TCPIP,
    }
}
