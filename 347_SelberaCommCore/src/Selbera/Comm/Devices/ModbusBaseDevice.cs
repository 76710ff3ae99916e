using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for Modbus instruments.
    /// </summary>
    [Serializable]
    public class ModbusBaseDevice : BaseDevice
    {
        public ModbusBaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public ModbusBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public ModbusBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public ModbusBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultSettings)
            : base(serialPortName, defaultSettings)
        {
        }

        public ModbusBaseDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        public ModbusBaseDevice(CommSettings settings)
            : base(settings)
        {
        }

        public ModbusBaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
