using System;
using System.Collections.Generic;
using System.Globalization;
using System.Management;
using System.Text.RegularExpressions;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Finds the USB devices plugged into the host, through the Windows device list (WMI).
    /// Where that list cannot be read nothing is found. An instance stands for one device, opened
    /// for the data it sends; this build has no raw USB access, so no device opens and none sends
    /// data.
    /// </summary>
    public class USBDevice : IDisposable
    {
        public USBDevice(ushort vid, ushort pid)
        {
            VID = vid;
            PID = pid;
        }

        public ushort VID { get; private set; }

        public ushort PID { get; private set; }

        /// <summary>
        /// Raised, with this device as sender, when data has come in; read it with
        /// <see cref="Read"/>. Never raised here: no device opens.
        /// </summary>
        public event EventHandler<USBDataReceivedEventArgs> OnDataReceived
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The number of bytes received and not read yet; none here.
        /// </summary>
        public int Available => 0;

        /// <summary>
        /// Opens the device for its data; false when it cannot be opened (always here: no raw USB
        /// access).
        /// </summary>
        public virtual bool Open()
        {
            return false;
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// Takes the bytes received since the last read (an empty array when none).
        /// </summary>
        public void Read(out byte[] data)
        {
            data = new byte[0];
        }

        public void Dispose()
        {
            Close();
        }

        private static readonly Regex DeviceIdPattern = new Regex(@"^USB\\VID_([0-9A-F]{4})&PID_([0-9A-F]{4})(?:&[^\\]*)?\\(.+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Adds the devices with the vendor and product id to <paramref name="devices"/>; true when
        /// any was found.
        /// </summary>
        public static bool Find(int vid, int pid, ref List<DeviceProperties> devices)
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
        /// Fills <paramref name="devices"/> with every USB device, grouped by vendor and product id;
        /// true when any was found.
        /// </summary>
        public static bool Find(ref Dictionary<USBVidPid, List<DeviceProperties>> devices)
        {
            if (devices == null)
                devices = new Dictionary<USBVidPid, List<DeviceProperties>>();
            bool found = false;
            foreach (DeviceProperties device in Enumerate())
            {
                USBVidPid key = new USBVidPid(device.VID, device.PID);
                List<DeviceProperties> list;
                if (!devices.TryGetValue(key, out list))
                {
                    list = new List<DeviceProperties>();
                    devices.Add(key, list);
                }
                list.Add(device);
                found = true;
            }
            return found;
        }

        /// <summary>
        /// Fills <paramref name="devices"/> with the devices of the given vendor and product ids,
        /// grouped by id; true when any was found.
        /// </summary>
        public static bool Find(IEnumerable<USBVidPid> vidPids, ref Dictionary<USBVidPid, List<DeviceProperties>> devices)
        {
            if (devices == null)
                devices = new Dictionary<USBVidPid, List<DeviceProperties>>();
            HashSet<USBVidPid> wanted = new HashSet<USBVidPid>(vidPids ?? new USBVidPid[0]);
            bool found = false;
            foreach (DeviceProperties device in Enumerate())
            {
                USBVidPid key = new USBVidPid(device.VID, device.PID);
                if (!wanted.Contains(key))
                    continue;
                List<DeviceProperties> list;
                if (!devices.TryGetValue(key, out list))
                {
                    list = new List<DeviceProperties>();
                    devices.Add(key, list);
                }
                list.Add(device);
                found = true;
            }
            return found;
        }

        private static List<DeviceProperties> Enumerate()
        {
            List<DeviceProperties> result = new List<DeviceProperties>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(
                    "SELECT DeviceID, Name FROM Win32_PnPEntity WHERE DeviceID LIKE 'USB%'"))
                {
                    foreach (ManagementBaseObject entity in searcher.Get())
                    {
                        string deviceId = Convert.ToString(entity["DeviceID"]);
                        Match match = DeviceIdPattern.Match(deviceId ?? string.Empty);
                        if (!match.Success)
                            continue;
                        string instance = match.Groups[3].Value;
                        result.Add(new DeviceProperties
                        {
                            VID = ushort.Parse(match.Groups[1].Value, NumberStyles.HexNumber),
                            PID = ushort.Parse(match.Groups[2].Value, NumberStyles.HexNumber),
                            DeviceLocation = instance,
                            FriendlyName = Convert.ToString(entity["Name"]),
                            SerialNumber = instance.Contains("&") ? string.Empty : instance,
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
