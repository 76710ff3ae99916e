/*
 * Connects to a TCB controller through IP, serial or vid/pid/location settings, and each
 * constructor simply delegates to the matching TCBBase_P constructor. The IsExist override checks
 * the GetHardVersion_Controller reply for the "TCB-WATER" marker to decide whether this device is
 * attached. Nothing else is added beyond the base class.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Common;

using System.Net;
using System.IO.Ports;

namespace Selbera.Comm.Devices.TCB
{
    public class TCBWater : TCBBase_P
    {
        public TCBWater(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public TCBWater(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }


        public TCBWater(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public TCBWater(string serialPortName)
          : base(serialPortName) { }

        public TCBWater(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        public TCBWater(CommSettings settings)
            : base(settings) { }

        public TCBWater(ICommClient commInstance)
            : base(commInstance) { }
        public override bool IsExist()
        {
            var x = GetHardVersion_Controller();
            // When IsCorrect is false the check short-circuits and Result is never read. Otherwise
            // all spaces are dropped, so "TCB -WATER V3" becomes "TCB-WATERV3" and contains the
            // marker. The comparison is case-sensitive.
            if (x.IsCorrect && x.Result.Replace(" ", "").Contains("TCB-WATER"))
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
