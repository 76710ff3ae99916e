using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a Bluetooth LE link through a dongle on a serial port: the dongle's port beside
    /// the device address, service and characteristics of <see cref="BLECommSettings"/>.
    /// </summary>
    [Serializable]
    public class BLEDCommSettings : BLECommSettings
    {
        /// <summary>
        /// A device whose one characteristic is both read and written.
        /// </summary>
        public BLEDCommSettings(string serialPort, ulong macAddress, string serviceUuid, string characteristicUuid, int advVersion)
            : this(serialPort, macAddress, serviceUuid, characteristicUuid, characteristicUuid, advVersion)
        {
        }

        public BLEDCommSettings(string serialPort, ulong macAddress, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid, int advVersion)
            : base(macAddress, serviceUuid, characteristicUuid, writeCharacteristicUuid, advVersion)
        {
            SerialPort = serialPort;
            WorkMode = CommMode.BLED;
        }

        /// <summary>
        /// The serial port of the dongle, e.g. COM5.
        /// </summary>
        public string SerialPort { get; set; }
    }
}
