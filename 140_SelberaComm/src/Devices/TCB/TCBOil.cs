/*
 * Talks to a TCB controller that is reached over IP, a serial port or a vid/pid/location triple,
 * and each constructor passes its arguments unchanged to TCBBase_P. Presence detection is
 * overridden to match the string returned by GetHardVersion_Controller against the "TCB-OIL"
 * marker. All other behaviour comes from the base class.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Common;

using System.Net;
using System.IO.Ports;

namespace Selbera.Comm.Devices.TCB
{
    public class TCBOil : TCBBase_P
    {
        public TCBOil(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public TCBOil(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }


        public TCBOil(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public TCBOil(string serialPortName)
          : base(serialPortName) { }

        public TCBOil(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        public TCBOil(CommSettings settings)
            : base(settings) { }

        public TCBOil(ICommClient commInstance)
            : base(commInstance) { }

        public override bool IsExist()
        {
            var x = GetHardVersion_Controller();
            // The && reads Result only when IsCorrect is true, so a failed query gives false.
            // Spaces are stripped before matching, so a reply such as "TCB - OIL 2" becomes
            // "TCB-OIL2" and still matches. The match stays case-sensitive.
            if (x.IsCorrect && x.Result.Replace(" ", "").Contains("TCB-OIL"))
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
