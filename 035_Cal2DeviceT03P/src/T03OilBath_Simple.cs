/*
 * Configures the oil-bath model on the plain T03 base, which has no reference-probe or ramp-rate
 * support. It uses the same ID, field type, fixed ranges and "TCBOil" installer as the reference
 * variant. It turns off external temperature control and sends target temperatures straight to the
 * device. Driver-install calls go through a USB installer created on first use.
 */
using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Device.T03_P
{
    [ConfigurableDevice("6530")]
    public class T03OilBath_Simple : T03Base_P, IInstallDriver
    {
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Lazily created on first read and shared by every install-related call after
                // that.
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBOil");
                return this._DriverInstaller;
            }
        }
        public T03OilBath_Simple() { }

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
            // Rated 60 to 305 °C inside a 0 to 315 °C set-point span, the same numbers as the
            // reference oil-bath variant.
            get { return new TemperatureRange(60, 305, TemperatureUnit.C); }
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(0, 315, TemperatureUnit.C); }
        }

        /// <summary>
        /// Returning false means target setting goes through the device's own control rather than
        /// an external sensor.
        /// </summary>
        protected override bool IsSupportExternalControlTemperature()
        {
            return false;
        }

        protected override bool SetTargetTemperautureWithinLimit(Temperature t)
        {
            // Rebuilds the value as the comm library's temperature type, keeping the value and
            // unit as given. No unit conversion or limit check happens in this method, and the
            // result is only the response's IsCorrect flag.
            iResponse r = _DeviceCommInstance.SetTargetTemperature(new Selbera.Domain.Thermology.Temperature(t.Value, t.Unit));
            return r.IsCorrect;
        }
        #region Install Driver
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            // Always true for this model.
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
