using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak SCPI text commands.
    /// </summary>
    [Serializable]
    public class SCPIBaseDevice : BaseDevice
    {
        public SCPIBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public SCPIBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public SCPIBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public SCPIBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public SCPIBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public SCPIBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public SCPIBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
