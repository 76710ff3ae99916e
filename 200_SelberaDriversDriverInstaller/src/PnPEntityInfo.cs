using System;

namespace Selbera.Drivers.DriverInstaller
{
    /// <summary>
    ///     The WMI Win32_PnPEntity data of one USB device, as USBQuery reads it.
    /// </summary>
    public class PnPEntityInfo
    {
        /// <summary>The PnP device ID.</summary>
        public string PNPDeviceID { get; set; }

        /// <summary>The device name.</summary>
        public string Name { get; set; }

        /// <summary>The device description.</summary>
        public string Description { get; set; }

        /// <summary>The name of the service (driver) of the device.</summary>
        public string Service { get; set; }

        /// <summary>The device status ("OK" when it works).</summary>
        public string Status { get; set; }

        /// <summary>The USB vendor ID.</summary>
        public ushort VendorID { get; set; }

        /// <summary>The USB product ID.</summary>
        public ushort ProductID { get; set; }

        /// <summary>The device setup class GUID; Guid.Empty when no driver is installed.</summary>
        public Guid ClassGuid { get; set; }
    }
}
