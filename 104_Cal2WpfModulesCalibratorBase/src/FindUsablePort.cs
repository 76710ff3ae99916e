/*
 * Probes one USB candidate. Find creates a new instance of the calibrator model's device type,
 * initialises it with the candidate's configuration, and, when it opens and reports that it
 * exists, stores its device code and type on the candidate. AutoScan runs one Find per candidate,
 * each on its own task.
 */
using System;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Cal2.Util;

namespace Cal2.Wpf.Modules.CalibratorBase
{
    class FindUsablePort
    {
        internal FindUSBDevice Device;

        internal CommSettings Settings;

        private ConSTBaseDevice client;
        internal FindUsablePort(FindUSBDevice device, CommSettings settings)
        {
            this.Device = device;
            this.Settings = settings;
            client = new ConSTBaseDevice(Settings);
            client.RetryCount = 1;
            client.RetryTimeSpan = 200;
        }

        internal void Find()
        {
            try
            {
                var type = TypeLoader.GetTypeWithCache(Device.DeviceInfo.CalibratorModel.AssemblyEntry);
                ISolutionDevice tempDevice = Activator.CreateInstance(type) as ISolutionDevice;
                // A type that is not an ISolutionDevice leaves the candidate unchanged.
                if (tempDevice == null)
                    return;
                using (tempDevice)
                {
                    tempDevice.InitializeCommunication(Device.CommConfig);
                    if (tempDevice.Open())
                    {
                        if (tempDevice.IsExist())
                        {
                            Device.DeviceSN = tempDevice.GetDeviceCode();
                            Device.Model = tempDevice.GetDeviceType();
                        }
                    }
                    tempDevice.Close();
                }
                
            }
            catch(Exception ex)
            {
                // Failures are logged instead of thrown, so one failing candidate does not fault
                // the task that AutoScan waits on.
                Cal2Logger.Instance.Exception(ex);
            }
            
        }
    }
}
