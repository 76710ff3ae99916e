namespace Selbera.Comm.Core
{
    /// <summary>
    /// The kind of link a <see cref="CommSettings"/> describes. Each settings class sets its own
    /// mode; callers compare it to pick the handling of a link.
    /// </summary>
    public enum CommMode
    {
        /// <summary>RS-232/RS-485 serial port.</summary>
        SerialPort,
        /// <summary>TCP or UDP socket.</summary>
        Socket,
        /// <summary>USB device addressed by vendor and product id.</summary>
        USB,
        /// <summary>HID device addressed by vendor and product id.</summary>
        HID,
        /// <summary>GPIB instrument addressed by its bus address.</summary>
        GPIB,
        /// <summary>Bluetooth LE through the host adapter.</summary>
        BLE,
        /// <summary>Bluetooth LE 4 through the host adapter.</summary>
        BLE_4,
        /// <summary>Bluetooth LE through a serial dongle.</summary>
        BLED,
        BLEHost,
        BLEDHost,
        BLEDShortDistance,
        BLED_CentralDevice,
        BLE_CentralDevice,
        BLE_ANDROIDSERIAL,
        HM_11,
        HPC_BLE,
        HPC_BLED_BLE,
        ShortDistance,
        HighDistance,
        WindowsBLE,
        WinBleDevice,
        WinBleDeviceNative,
        TDAP,
        TDAPD,
        ClientRTU,
        HartFsk,
        HartRs485Fsk,
    }
}
