using Cal2.MetrologyBase;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Device.Interfaces;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Base;
using Selbera.Drivers.DriverInstaller;
using Selbera.Comm.Devices;
using TemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit;

namespace Cal2.Device.T03_P
{
    /// <summary>
    /// Configures the water-bath model on the reference-probe T03 base. It has a liquid field, the
    /// "TCBWaterBath" device ID and a USB installer keyed "TCBWater". The rated span is −30 to 105
    /// °C and the set-point span is −40 to 115 °C. Unlike the oil bath, it keeps the base's choice
    /// for whether the range is fixed and does not declare ITemperatureReference.
    /// </summary>
    [ConfigurableDevice("6530")]
    public class T03WaterBath_P : T03WithRefBase_P, ITemperatureController, IInstallDriver
    {
        /// <summary>
        /// Null until DriverInstaller is first read.
        /// </summary>
        private USBDriverInstaller _DriverInstaller;
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                // Built once with the water-bath key and reused for every later call.
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBWater");
                return this._DriverInstaller;
            }
        }
        public T03WaterBath_P() { }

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
            // The rated span sits 10 °C inside the set-point span at both ends: −30 vs −40 and 105
            // vs 115.
            get { return new TemperatureRange(-30, 105, TemperatureUnit.C); }
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(-40, 115, TemperatureUnit.C); }
        }
        #region Install Driver
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        bool IInstallDriver.EnableAutoInstallDriver
        {
            // Reports auto install as always available for this model.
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
