/*
 * Gives a concrete serializable device type whose constructors each pass their arguments unchanged
 * to LPCBase: network address and port, serial port with full settings or name alone, a settings
 * object, or an existing client.
 */
using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.LPC;
namespace Selbera.Comm.Devices
{
    [Serializable()]
    public class LPC : LPCBase
    {
        /// <summary>
        /// The flag goes to the base as is; the two-argument overload leaves it to the base.
        /// </summary>
        public LPC(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        public LPC(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        public LPC(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        public LPC(string serialPortName)
            : base(serialPortName)
        {
        }

        public LPC(CommSettings settings)
            : base(settings)
        {
        }

        public LPC(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
