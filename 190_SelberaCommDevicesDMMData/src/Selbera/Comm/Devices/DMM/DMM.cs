/*
 * Concrete meter class that adds nothing to DMMBase. Each constructor passes its transport
 * arguments through unchanged: an address and port with an optional connection-oriented flag, a
 * serial port name with or without line settings, vid, pid and location, a CommSettings object, or
 * an existing ICommClient. ConstructDefaultInfo only calls the base version, and the class is
 * marked Serializable.
 */
using System;
using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;
using Selbera.IO.USB;
using System.Diagnostics.Contracts;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.DMM.Base;

namespace Selbera.Comm.Devices.DMM
{
    [Serializable]
    public class DMM : DMMBase
    {

        #region Constructor
        public DMM(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }
        public DMM(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }
        public DMM(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }
        public DMM(string serialPortName)
            : base(serialPortName)
        {
        }
        public DMM(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }
        public DMM(CommSettings settings)
            : base(settings)
        {
        }
        public DMM(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region Protected

        protected override void ConstructDefaultInfo()
        {
            base.ConstructDefaultInfo();
        }

        #endregion
    }
}
