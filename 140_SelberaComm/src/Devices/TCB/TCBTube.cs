/*
 * Talks to a TCB controller over IP, serial or vid/pid/location transports, and every constructor
 * forwards its arguments directly to TCBBase_P. IsExist is overridden so the device counts as
 * present only when GetHardVersion_Controller succeeds and its reply contains "TCB-TUBE".
 * Everything else is inherited from the base class.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using System.Net;
using System.IO.Ports;

namespace Selbera.Comm.Devices.TCB
{
    public class TCBTube : TCBBase_P
    {
        public TCBTube(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public TCBTube(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }

        public TCBTube(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public TCBTube(string serialPortName)
          : base(serialPortName) { }

        public TCBTube(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        public TCBTube(CommSettings settings)
            : base(settings) { }

        public TCBTube(ICommClient commInstance)
            : base(commInstance) { }

        public override bool IsExist()
        {
            var x = GetHardVersion_Controller();
            // Result is examined only after IsCorrect passes. Removing spaces first lets a reply
            // such as "TCB- TUBE" collapse to "TCB-TUBE" and match. Letter case must still agree,
            // so "tcb-tube" is rejected.
            if (x.IsCorrect && x.Result.Replace(" ", "").Contains("TCB-TUBE"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
