using System.Text;
using Selbera.Comm.Core;
using Selbera.Comm.Common;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Devices.ModBus;
using Selbera.Comm.Devices.EurothermSeries;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Fluke 9112B device driven through the Eurotherm protocol base.
    /// </summary>
    public class Fluke9112B : EurothermBase
    {
        /// <summary>
        /// Network device reached at the given IP address and port.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public Fluke9112B(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Similar to the Fluke9112B(IPAddress ipAddress, int port, bool isConnectionOriented)
        /// however this constructor does not state whether the instance is connection oriented.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        public Fluke9112B(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial device.
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public Fluke9112B(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Similar to the Fluke9112B(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
        /// however this constructor takes only a string which is the COM port that the device is connected to.
        /// </summary>
        /// <param name="serialPortName"></param>
        public Fluke9112B(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public Fluke9112B(CommSettings settings) : base(settings)
        {
            ConstructDefaultInfo();
        }

        public Fluke9112B(ICommClient commInstance) : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Every constructor calls this after the base constructor has run, so these values
            // replace whatever the base set, whichever transport was chosen.
            ModBusType = ModBusType.StandardModBus;
            // The first three flags go to DefaultDeviceCommSettings as given; only the serial line
            // values of 2400 baud, 8 data bits, one stop bit and no parity are plain from this
            // call.
            SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 2400, 8, StopBits.One, Parity.None));
            // Set after the default settings so the ASCII text encoding applies to the same
            // CommInstance every constructor ends up using.
            CommInstance.Settings.Encoding = Encoding.ASCII;
            // This is the same text as the GetDeviceType fallback, so changing one without the
            // other makes the two names differ.
            Name = "Fluke 9112B";
        }

        public override string GetDeviceType()
        {
            string baseDeviceName = base.GetDeviceType();

            // A null or empty name from the base falls back to the fixed device name, so callers
            // always get a non-empty string.
            if (string.IsNullOrEmpty(baseDeviceName))
                baseDeviceName = "Fluke 9112B";

            return baseDeviceName;
        }

    }
}
