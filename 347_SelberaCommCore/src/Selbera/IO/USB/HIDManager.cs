using System;
using System.Collections.Generic;

namespace Selbera.IO.USB
{
    /// <summary>
    /// Listens to every USB device plugged into the host (e.g. to learn which scanner reads a code
    /// shown on screen): each device that opens hands on its <see cref="USBDevice.OnDataReceived"/>,
    /// with the device as sender (a <see cref="HIDDevice"/> for HID-class devices).
    /// </summary>
    public class HIDManager : IDisposable
    {
        private readonly List<USBDevice> _Devices = new List<USBDevice>();

        /// <param name="open">true to open the devices at once; else <see cref="Open"/> does.</param>
        public HIDManager(bool open)
        {
            if (open)
                Open();
        }

        /// <summary>
        /// Raised when any opened device has data; the sender is that device.
        /// </summary>
        public event EventHandler<USBDataReceivedEventArgs> OnDataReceived;

        /// <summary>
        /// Opens the devices plugged in now and listens to those that open.
        /// </summary>
        public void Open()
        {
            Close();
            Dictionary<USBVidPid, List<DeviceProperties>> found = new Dictionary<USBVidPid, List<DeviceProperties>>();
            USBDevice.Find(ref found);
            foreach (USBVidPid vidPid in found.Keys)
            {
                List<DeviceProperties> hid = new List<DeviceProperties>();
                USBDevice device = HIDDevice.Find(vidPid.VID, vidPid.PID, ref hid)
                    ? new HIDDevice(vidPid.VID, vidPid.PID)
                    : new USBDevice(vidPid.VID, vidPid.PID);
                if (!device.Open())
                    continue;
                device.OnDataReceived += Device_OnDataReceived;
                _Devices.Add(device);
            }
        }

        /// <summary>
        /// Stops listening and closes the devices.
        /// </summary>
        private void Close()
        {
            foreach (USBDevice device in _Devices)
            {
                device.OnDataReceived -= Device_OnDataReceived;
                device.Close();
            }
            _Devices.Clear();
        }

        public void Dispose()
        {
            Close();
        }

        private void Device_OnDataReceived(object sender, USBDataReceivedEventArgs e)
        {
            OnDataReceived?.Invoke(sender, e);
        }
    }
}
