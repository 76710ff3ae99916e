/*
 * Configures the oil-bath model on top of the reference-probe T03 base. It supplies a fixed device
 * ID, a liquid temperature field and a fixed temperature range. The rated span is 60 to 305 °C and
 * the set-point span is 0 to 315 °C. The driver-install interface is routed to a USB installer
 * that is built on first use.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Base;
using Cal2.Device.Interfaces.Base;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Device.T03_P
{
    [ConfigurableDevice("6530")]
    public class T03OilBath_P : T03WithRefBase_P, ITemperatureController, ITemperatureReference, IInstallDriver
    {
        /// <summary>
        /// Stays null until DriverInstaller is first read, so building the device object never
        /// touches the USB installer.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;

        public T03OilBath_P() { }

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Created once with the "TCBOil" key and reused for every later status or install
                // call.
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBOil");
                return this._DriverInstaller;
            }
        }
        protected override string CurrentDeviceID
        {
            get { return "TCBOilBath"; }
        }

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.Liquid;
        }

        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        protected override TemperatureRange TemperatureFieldRatedRange
        {
            // The rated span lies inside the set-point span, leaving 60 °C of extra room below (0
            // vs 60) and 10 °C above (315 vs 305).
            get { return new TemperatureRange(60, 305, TemperatureUnit.C); }
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(0, 315, TemperatureUnit.C); }
        }
        #region Install Driver
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// Returns true for this model whatever the installer's current state.
        /// </summary>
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
