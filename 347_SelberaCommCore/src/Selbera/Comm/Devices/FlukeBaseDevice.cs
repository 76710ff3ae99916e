using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for Fluke instruments.
    /// </summary>
    [Serializable]
    public class FlukeBaseDevice : BaseDevice
    {
        public FlukeBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public FlukeBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public FlukeBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public FlukeBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public FlukeBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public FlukeBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public FlukeBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
