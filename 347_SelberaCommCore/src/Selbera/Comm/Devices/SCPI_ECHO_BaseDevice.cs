using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for SCPI instruments that echo each command before the reply.
    /// </summary>
    [Serializable]
    public class SCPI_ECHO_BaseDevice : SCPIBaseDevice
    {
        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public SCPI_ECHO_BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public SCPI_ECHO_BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public SCPI_ECHO_BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public SCPI_ECHO_BaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public SCPI_ECHO_BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
