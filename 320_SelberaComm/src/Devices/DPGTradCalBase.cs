using System;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Base of the digital pressure gauges (DPG, ConST211 and their versions) that speak ConST:
    /// the links, the version read and the check that the gauge on the link is of the kind
    /// (<see cref="isDPG"/>, which each version narrows).
    /// </summary>
    [Serializable]
    public class DPGTradCalBase : ConSTBaseDevice
    {
        public DPGTradCalBase(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPGTradCalBase(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPGTradCalBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// A gauge on the serial port at its default settings (9600 baud, 8 data bits, two stop
        /// bits, no parity), as the maker's other ConST gauges.
        /// </summary>
        public DPGTradCalBase(string serialPortName)
            : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            ConstructDefaultInfo();
        }

        public DPGTradCalBase(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPGTradCalBase(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            Name = "DPG";
        }

        /// <summary>
        /// Reads the version text (OVER).
        /// </summary>
        public iResponse<string> GetVersion()
        {
            return OnExecute("OVER", 4, 3);
        }

        /// <summary>
        /// The gauge is there when it answers the version read with a text of its kind.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> result = GetVersion();
            return result.IsCorrect && isDPG(result.Result);
        }

        /// <summary>
        /// Whether the version text is of a DPG (e.g. "DPG V3", "DPGA V3", "DPGMV03",
        /// "ConST211V01"); the versions override it to accept only their own text.
        /// </summary>
        public virtual bool isDPG(string versionPrefix)
        {
            string text = versionPrefix.ToUpper();
            return text.Contains("DPG") || text.Contains("CONST211");
        }
    }
}
