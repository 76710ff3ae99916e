using System.Net;
using System.IO.Ports;
using Selbera.Comm.Data.PACE;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Class that is a wrapper to a GE Druck PACE 6000 (Pressure Controller) for the scope of the SELBERA project.
    /// </summary>
    [System.Serializable]
    public class PACE6000:
        Selbera.Comm.Devices.PACEBase
    {
        /// <summary>
        /// Each constructor only forwards to the matching PACEBase constructor, so connection setup
        /// and its rules live in the base class.
        /// </summary>
        public PACE6000(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public PACE6000(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }

        public PACE6000(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public PACE6000(string serialPortName)
            : base(serialPortName) { }

        public PACE6000(CommSettings settings)
            : base(settings) { }

        /// <summary>
        /// Takes an existing communication client instead of building one from addresses or port
        /// settings.
        /// </summary>
        public PACE6000(ICommClient commInstance)
            : base(commInstance) { }
    }
}
