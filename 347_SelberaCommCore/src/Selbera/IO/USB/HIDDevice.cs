using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Finds the HID-class devices (keys, dongles, scanners in keyboard mode) plugged into the host,
    /// through the Windows device list (WMI). Where that list cannot be read nothing is found.
    /// An instance stands for one HID device (see <see cref="USBDevice"/>: none opens here).
    /// </summary>
    public class HIDDevice : USBDevice
    {
        public HIDDevice(int vid, int pid)
            : base((ushort)vid, (ushort)pid)
        {
        }

        private static readonly Regex DeviceIdPattern = new Regex(@"^HID\\VID_([0-9A-F]{4})&PID_([0-9A-F]{4})(?:&[^\\]*)?\\(.+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Adds the HID devices with the vendor and product id to <paramref name="devices"/>; true
        /// when any was found. A device with several HID interfaces is listed once per interface.
        /// </summary>
        public static new bool Find(int vid, int pid, ref List<DeviceProperties> devices)
        {
            if (devices == null)
                devices = new List<DeviceProperties>();
            bool found = false;
            foreach (DeviceProperties device in Enumerate())
            {
                if (device.VID == vid && device.PID == pid)
                {
                    devices.Add(device);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Every HID device plugged in, one entry per HID interface.
        /// </summary>
        public static List<DeviceProperties> Enumerate()
        {
            List<DeviceProperties> result = new List<DeviceProperties>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "SELECT DeviceID, Name, Manufacturer FROM Win32_PnPEntity WHERE DeviceID LIKE 'HID%'"))
                {
                    foreach (ManagementBaseObject entity in searcher.Get())
                    {
                        Match match = DeviceIdPattern.Match(Convert.ToString(entity["DeviceID"]) ?? string.Empty);
                        if (!match.Success)
                            continue;
                        result.Add(new DeviceProperties
                        {
                            VID = ushort.Parse(match.Groups[1].Value, NumberStyles.HexNumber),
                            PID = ushort.Parse(match.Groups[2].Value, NumberStyles.HexNumber),
                            DeviceLocation = match.Groups[3].Value,
                            FriendlyName = Convert.ToString(entity["Name"]),
                            SerialNumber = string.Empty,
                            Manufacturer = Convert.ToString(entity["Manufacturer"]),
                        });
                    }
                }
            }
            catch (Exception)
            {
                // No device list on this host.
            }
            return result;
        }
    }
}
