using Selbera.Comm.Core;
using System.Net;
using System.IO.Ports;


namespace Selbera.Comm.Devices.TCB
{
    /// <summary>
    /// Adds no behaviour of its own, so presence detection is whatever TCBBase_P.IsExist does; each
    /// constructor only forwards to the matching base transport.
    /// </summary>
    public class TCBAlcohol : TCBBase_P
    {
        public TCBAlcohol(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public TCBAlcohol(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }


        public TCBAlcohol(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public TCBAlcohol(string serialPortName)
          : base(serialPortName) { }

        public TCBAlcohol(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        public TCBAlcohol(CommSettings settings)
            : base(settings) { }

        public TCBAlcohol(ICommClient commInstance)
            : base(commInstance) { }
    }
}
