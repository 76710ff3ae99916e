/*
 * A device type that adds no behavior of its own. Each constructor passes its arguments unchanged
 * to MensorCPCBase, so the device can be created over a network endpoint, a serial port, stored
 * settings or an existing client.
 */
using System;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using Selbera.Domain;


namespace Selbera.Comm.Devices
{
    [Serializable]
    public class MensorCPC8000 : MensorCPCBase
    {
        /// <summary>
        /// The connection-mode flag goes to the base as given.
        /// </summary>
        public MensorCPC8000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        { }

        public MensorCPC8000(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        public MensorCPC8000(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        public MensorCPC8000(string serialPortName)
            : base(serialPortName)
        { }

        public MensorCPC8000(CommSettings settings)
            : base(settings)
        { }

        /// <summary>
        /// Reuses a client that the caller has already created.
        /// </summary>
        public MensorCPC8000(ICommClient commInstance)
            : base(commInstance)
        { }
    }
}
