namespace Selbera.Drivers.DriverInstaller
{
    /// <summary>
    ///     Defines the USB device's driver status.
    /// </summary>
    public enum USBDeviceStatus
    {
        ///<summary>Unknown device driver status.</summary>
        Unknown = 0,
        ///<summary>The device is offline, can't detect PnPEntity information.</summary>
        Offline = 1,
        ///<summary>The device is online and installed correct device driver.</summary>
        OnlineAndInstalledDriver = 2,
        ///<summary>The device is online and not install device driver.</summary>
        OnlineAndUninstallDriver = 3,
        ///<summary>The device is online and found device driver load exception.</summary>
        OnlineAndException = 4,
        /// <summary>Same as <see cref="OnlineAndInstalledDriver"/>.</summary>
        Normal = OnlineAndInstalledDriver,
        /// <summary>Same as <see cref="OnlineAndInstalledDriver"/>.</summary>
        Installed = OnlineAndInstalledDriver,
        /// <summary>Same as <see cref="OnlineAndUninstallDriver"/>.</summary>
        UnInstalled = OnlineAndUninstallDriver,
        /// <summary>Same as <see cref="OnlineAndException"/>.</summary>
        Exception = OnlineAndException,
        /// <summary>A name the callers use; next free value.</summary>
        NeedUpdate = 5,
        /// <summary>The GalneTor adapter's answer when its HID master is present; next free value.</summary>
        STU_DRIVER_EXIST = 6,
        /// <summary>The GalneTor adapter's answer when only its COM master is present (the wrong driver is bound); next free value.</summary>
        STU_DRIVER_NOT_MATCH = 7,
        /// <summary>The GalneTor adapter's answer when no master is plugged in; next free value.</summary>
        STU_DEVICE_NOTFIND = 8,
    }

    /// <summary>
    /// The order here matches the order of the software products.
    /// </summary>
    public enum TelveriaSoftwareName
    {
        Unknown = 0,
        Land = 1,
        LandWireless = 2,
        PCal = 3,
        LogII = 4,
        LogIIWireless = 5,
        Fit = 6
    }

    /// <summary>
    /// A value of 0 in either field is matched exactly by GetUsbDevice(VID_PID[]). It is not
    /// treated as a wildcard there.
    /// </summary>
    public struct VID_PID
    {
        public ushort VendorID;
        public ushort ProductID;
    }
}
