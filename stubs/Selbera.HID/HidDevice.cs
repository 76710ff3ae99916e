// Stand-in for the Selbera.HID device library (raw HID access to scanners in HID mode). This host
// has no HID device list, so Enumerate finds no device and nothing can be opened or read.
using System;
using System.Collections.Generic;

namespace Selbera.HID
{
    /// <summary>
    /// Raised with each input report a HID device sends.
    /// </summary>
    public delegate void HidInputReportReceivedHandler(object sender, HidReport report);

    /// <summary>
    /// One HID device found on the host: its vendor and product id.
    /// </summary>
    public class HidDeviceInfo
    {
        public ushort Vid { get; set; }

        public ushort Pid { get; set; }
    }

    /// <summary>
    /// One input report: the bytes the device sent.
    /// </summary>
    public class HidReport
    {
        public HidReport(byte[] data)
        {
            Data = data ?? new byte[0];
        }

        public byte[] Data { get; private set; }
    }

    /// <summary>
    /// A HID device, opened for its input reports.
    /// </summary>
    public class HidDevice
    {
        private readonly HidDeviceInfo _Info;
        private bool _IsOpen;

        public HidDevice(HidDeviceInfo info)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            _Info = info;
        }

        /// <summary>
        /// Raised with each input report while the device is open (never here: no device opens).
        /// </summary>
        public event HidInputReportReceivedHandler OnHidInputReportReceived
        {
            add { }
            remove { }
        }

        public ushort Vid => _Info.Vid;

        public ushort Pid => _Info.Pid;

        public bool IsOpen => _IsOpen;

        /// <summary>
        /// The HID devices plugged into the host; none here.
        /// </summary>
        public static List<HidDeviceInfo> Enumerate()
        {
            return new List<HidDeviceInfo>();
        }

        /// <summary>
        /// Opens the device; false when it is not plugged in (always, here).
        /// </summary>
        public bool Open()
        {
            foreach (HidDeviceInfo device in Enumerate())
            {
                if (device.Vid == _Info.Vid && device.Pid == _Info.Pid)
                {
                    _IsOpen = true;
                    return true;
                }
            }
            return false;
        }

        public void Close()
        {
            _IsOpen = false;
        }

        /// <summary>
        /// Takes the input reports received since the last call (oldest first); no device sends
        /// any here.
        /// </summary>
        public List<HidReport> ReadInputReports()
        {
            return new List<HidReport>();
        }
    }
}
