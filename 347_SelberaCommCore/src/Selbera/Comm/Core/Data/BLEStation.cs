using System.Collections.Generic;

namespace Selbera.Comm.Core.Data
{
    /// <summary>
    /// One Bluetooth LE device found by a scan (the BLE adapter's ScanStation): its address, name,
    /// signal strength and advertising data.
    /// </summary>
    public class BLEStation
    {
        /// <summary>The address as text, colon-separated hex (e.g. "00:1A:2B:3C:4D:5E").</summary>
        public string Mac { get; set; }

        public BLEMacType MacType { get; set; }

        /// <summary>The address as a number; 0 when the scan gave only <see cref="Mac"/>.</summary>
        public ulong Address { get; set; }

        public string Name { get; set; }

        /// <summary>Received signal strength, in dBm.</summary>
        public short RSSI { get; set; }

        /// <summary>The advertising data, by AD type (e.g. 0x09 complete name, 0xFF manufacturer data).</summary>
        public Dictionary<byte, byte[]> Advertisement { get; set; }

        /// <summary>The version of the maker's advertising format.</summary>
        public int AdvVersion { get; set; }

        public string Vid { get; set; }

        public string Pid { get; set; }
    }
}
