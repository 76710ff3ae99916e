using System;

namespace Selbera.IO.USB
{
    /// <summary>
    /// One USB device found on the host.
    /// </summary>
    [Serializable]
    public class DeviceProperties
    {
        public ushort VID { get; set; }

        public ushort PID { get; set; }

        /// <summary>
        /// Where the device is plugged in; tells apart devices with the same ids.
        /// </summary>
        public string DeviceLocation { get; set; }

        /// <summary>
        /// The name the host shows, e.g. "USB Serial Device (COM7)".
        /// </summary>
        public string FriendlyName { get; set; }

        public string SerialNumber { get; set; }

        /// <summary>
        /// The maker the host lists for the device.
        /// </summary>
        public string Manufacturer { get; set; }
    }
}
