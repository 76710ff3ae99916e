/*
 * A concrete device type over DPCBase that adds no behaviour of its own. Each constructor passes
 * one way of reaching the device, an IP endpoint, a serial port, a settings object or an existing
 * client, straight to the matching base constructor.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Net;
    using System.IO.Ports;
    using Selbera.Comm.Core;

    [Serializable]
    public class DPC : DPCBase
    {
        public DPC(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public DPC(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public DPC(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public DPC(string serialPortName)
            : base(serialPortName)
        {
        }

        public DPC(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Wraps an already-built communication client instead of opening a new transport.
        /// </summary>
        public DPC(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
