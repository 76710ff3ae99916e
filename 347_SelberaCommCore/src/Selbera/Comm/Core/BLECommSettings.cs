using System;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Settings of a Bluetooth LE link through the host's adapter: the device address, the GATT
    /// service and the characteristics that are read (notified) and written, and the version of the
    /// maker's advertising format.
    /// </summary>
    [Serializable]
    public class BLECommSettings : CommSettings
    {
        /// <summary>
        /// A device whose one characteristic is both read and written.
        /// </summary>
        public BLECommSettings(ulong macAddress, string serviceUuid, string characteristicUuid, int advVersion)
            : this(macAddress, serviceUuid, characteristicUuid, characteristicUuid, advVersion)
        {
        }

        public BLECommSettings(ulong macAddress, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid, int advVersion)
            : base(CommMode.BLE)
        {
            MacAddress = macAddress;
            ServiceUuid = serviceUuid;
            CharacteristicUuid = characteristicUuid;
            WriteCharacteristicUuid = writeCharacteristicUuid;
            AdvVersion = advVersion;
        }

        /// <summary>
        /// The device address as a number (the colon-separated hex text read as one hex number).
        /// </summary>
        public ulong MacAddress { get; set; }

        public string ServiceUuid { get; set; }

        /// <summary>
        /// The characteristic the replies come from.
        /// </summary>
        public string CharacteristicUuid { get; set; }

        /// <summary>
        /// The characteristic the commands are written to.
        /// </summary>
        public string WriteCharacteristicUuid { get; set; }

        /// <summary>
        /// The version of the maker's advertising format.
        /// </summary>
        public int AdvVersion { get; set; }
    }
}
