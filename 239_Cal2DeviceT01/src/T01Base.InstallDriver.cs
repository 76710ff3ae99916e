/*
 * Exposes USB driver handling through a single USBDriverInstaller, built with the "ATC" name on
 * first access and then cached. The IInstallDriver members forward status queries and automatic or
 * manual installation to that cached object. Automatic installation is always reported as enabled.
 */
using Cal2.Device.Base;
using Cal2.Device.Interfaces;
using Cal2.Device.Communications;
using Cal2.Device.Interfaces.Base;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices.ATC;

namespace Cal2.Device.T01
{
    /// <summary>
    /// ATC设备的父类
    /// </summary>
    public partial class T01Base
    {
        #region IInstallDriver

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (_DriverInstaller == null)
                    _DriverInstaller = new USBDriverInstaller("ATC");
                return _DriverInstaller;
            }
        }
        private USBDriverInstaller _DriverInstaller;


        USBDeviceStatus IInstallDriver.GetDeviceStatus() 
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            get { return true; }
        }

        bool IInstallDriver.AutoInstallDriver()
        {
            return DriverInstaller.AutoInstallDriver();
        }

        void IInstallDriver.ManualInstallDriver()
        {
            DriverInstaller.ManualInstallDriver();
        }
        #endregion
    }
}
