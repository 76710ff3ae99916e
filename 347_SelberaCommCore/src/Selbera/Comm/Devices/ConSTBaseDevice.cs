using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for instruments that speak the ConST text protocol.
    /// </summary>
    [Serializable]
    public class ConSTBaseDevice : BaseDevice
    {
        public ConSTBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public ConSTBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public ConSTBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public ConSTBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public ConSTBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public ConSTBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public ConSTBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
