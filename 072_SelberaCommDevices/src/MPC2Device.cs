/*
 * Identifies an MPC2 device over any transport the base class accepts. Each constructor only
 * forwards its arguments to MPC2Base, and IsExist decides whether the device is present from the
 * version string that GetVersion returns.
 */
using System;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Class to define MPC2 device.
    /// </summary>
    public class MPC2Device : MPC2Base
    {
        public MPC2Device(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }

        public MPC2Device(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        public MPC2Device(string serialPortName, int baudrate, int databits,
            System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        public MPC2Device(string serialPortName)
            : base(serialPortName)
        { }

        public MPC2Device(Core.CommSettings settings)
            : base(settings)
        { }

        public MPC2Device(Core.ICommClient commInstance)
            : base(commInstance)
        { }

        /// <summary>
        /// Returns true only when GetVersion succeeds and its upper-cased result contains one of
        /// P25A through P25G anywhere. For example "xp25c-01" becomes "XP25C-01" and matches, while
        /// a failed read or "P25H" gives false.
        /// </summary>
        public override bool IsExist()
        {
            var sn = GetVersion();
            if (sn.IsCorrect)
            {
                string snValue = sn.Result.ToUpper();
                if (snValue.Contains("P25A") || snValue.Contains("P25B")
                    || snValue.Contains("P25C") || snValue.Contains("P25D")
                    || snValue.Contains("P25E") || snValue.Contains("P25F")
                    || snValue.Contains("P25G"))
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}
