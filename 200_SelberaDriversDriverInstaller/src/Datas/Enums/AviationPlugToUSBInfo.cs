using System.Collections.Generic;

namespace Selbera.Drivers.DriverInstaller.Datas.Enums
{
    /// <summary>
    /// The devices that connect through an aviation-plug-to-USB (FTDI) adapter, by device name,
    /// with the resource key of their display name. The code base names no such device, so the
    /// list holds none until one is added.
    /// </summary>
    public static class AviationPlugToUSBInfo
    {
        private static readonly List<DeviceInfo> _devices = new List<DeviceInfo>();

        public static List<DeviceInfo> Devices
        {
            get { return _devices; }
        }
    }
}
