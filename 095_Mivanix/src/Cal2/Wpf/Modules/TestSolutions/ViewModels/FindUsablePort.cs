/*
 * Probes one scanned USB device by loading the type named in its DeviceInfo.AssemblyEntry and
 * creating an instance. When that instance implements ISolutionDevice, it is opened with the
 * device's CommConfig. Find writes the serial code and model back onto the shared ScanUSBDevice
 * only when the device opens and reports that it exists; otherwise those fields keep their
 * previous values. Any exception is logged and swallowed, so to a caller a failed probe shows only
 * as unchanged fields.
 */
using System;
using Cal2.Device.Interfaces.Base;
using Cal2.DomainModel.TestConfiguration.ViewModels;
using Cal2.Util;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;

namespace Cal2.Wpf.Modules.TestSolutions.ViewModels
{
    internal class FindUsablePort
    {
        private ConSTBaseDevice client;
        internal ScanUSBDevice Device;
        internal CommSettings Settings;
        internal string AssemblyEntry;

        internal FindUsablePort(ScanUSBDevice device, CommSettings settings)
        {
            this.Device = device;
            this.Settings = settings;
            AssemblyEntry = "";

            client = new ConSTBaseDevice(this.Settings);
            client.RetryCount = 1;
            client.RetryTimeSpan = 200;
        }

        internal void Find()
        {
            try
            {
                var type = TypeLoader.GetTypeWithCache(Device.DeviceInfo.AssemblyEntry);

                if (Activator.CreateInstance(type) is ISolutionDevice device)
                {
                    using (device)
                    {
                        device.InitializeCommunication(Device.CommConfig);
                        if (device.Open() && device.IsExist())
                        {
                            Device.DeviceSN = device.GetDeviceCode();
                            Device.Model = device.GetDeviceType();
                        }
                        device.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Cal2Logger.Instance.Exception(ex);
            }
        }
    }
}
