using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak the CPPI binary protocol.
    /// </summary>
    [Serializable]
    public class CPPIBaseDevice : BaseDevice
    {
        public CPPIBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public CPPIBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public CPPIBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public CPPIBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
