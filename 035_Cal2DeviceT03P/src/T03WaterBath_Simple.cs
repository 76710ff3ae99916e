/*
 * Configures the water-bath model on the plain T03 base, without reference-probe or ramp-rate
 * members. It uses a −30 to 105 °C rated span, a −40 to 115 °C set-point span and the "TCBWater"
 * USB installer. External temperature control is reported as unsupported. Target temperatures are
 * sent to the device as given, and the outcome is read from the response's IsCorrect flag.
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
    public class T03WaterBath_Simple : T03Base_P, IInstallDriver
    {
        private USBDriverInstaller _DriverInstaller;
        /// <summary>
        /// Creates the installer on first read; later reads return the same instance.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBWater");
                return this._DriverInstaller;
            }
        }
        public T03WaterBath_Simple() { }

        protected override string CurrentDeviceID
        {
            get { return "TCBWaterBath"; }
        }

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.Liquid;
        }

        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(-30, 105, TemperatureUnit.C); }
        }

        /// <summary>
        /// Set points may go 10 °C beyond the rated span at either end.
        /// </summary>
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(-40, 115, TemperatureUnit.C); }
        }

        /// <summary>
        /// False keeps target setting on the device's internal control path.
        /// </summary>
        protected override bool IsSupportExternalControlTemperature()
        {
            return false;
        }

        protected override bool SetTargetTemperautureWithinLimit(Temperature t)
        {
            // Value and unit pass through unchanged into the comm library's temperature type, so
            // the device receives the unit the caller used.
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
            // Always true here.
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
