using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for CPPI version 2 instruments.
    /// </summary>
    [Serializable]
    public class CPPIV2BaseDevice : CPPIBaseDevice
    {
        public CPPIV2BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public CPPIV2BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public CPPIV2BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public CPPIV2BaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public CPPIV2BaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public CPPIV2BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
