/*
 * Defines five temperature-source devices that share the T03Base behaviour and differ only in the
 * fixed data they return to it: a device ID, a field type, a rated range and a set-point range,
 * all in degrees Celsius. The alcohol, oil, tube-furnace and water devices also implement
 * IInstallDriver by forwarding each call to a USBDriverInstaller that is created on first use. All
 * five carry the same ConfigurableDeviceAttribute argument. Only the oil bath, tube furnace and
 * low-temperature bath declare ITemperatureReference.
 */
using Selbera.Domain.Thermology;
using Selbera.Drivers.DriverInstaller;

using Cal2.Device.Base;
using Cal2.Device.Base.Attributes;
using Cal2.Device.Interfaces.Temperatures;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Util;
using Cal2.Device.Interfaces.Base;
using TemperatureRange = Cal2.MetrologyBase.Temperatures.TemperatureRange;

namespace Cal2.Device.T03
{
    /// <summary>
    /// Liquid bath rated from -90 to 105 °C, with its installer built from the "TCBWater" key.
    /// </summary>
    [ConfigurableDeviceAttribute("6530")]
    public class T03AlcoholBath : T03Base, ITemperatureController, IInstallDriver
    {
        public T03AlcoholBath()
            : base()
        {
        }

        /// <summary>
        /// This ID is what sets the alcohol bath apart from the other LiquidBath devices in this
        /// file, since the base class receives it through this override.
        /// </summary>
        protected override string CurrentDeviceID { get { return "TCBAlcoholBath"; } }

        #region Data

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.LiquidBath;
        }


        /// <summary>
        /// Every call builds a new TemperatureRange, so callers never share or change one instance.
        /// </summary>
        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(-90, 105, TemperatureUnit.C); }
        }

        /// <summary>
        /// Returning true tells the base class that the ranges below are fixed and cannot be
        /// changed per unit.
        /// </summary>
        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        /// <summary>
        /// The set-point range is 10 °C wider at each end than the rated range: -90 - 10 = -100 and
        /// 105 + 10 = 115.
        /// </summary>
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(-100, 115, TemperatureUnit.C); }
        }

        #endregion

        /// <summary>
        /// The installer is created lazily on the first access and then reused, so GetDeviceStatus,
        /// AutoInstallDriver and ManualInstallDriver all act on the same instance.
        /// </summary>
        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (this._DriverInstaller == null )
                    this._DriverInstaller = new USBDriverInstaller("TCBWater");
                return this._DriverInstaller;
            }
        }

        private USBDriverInstaller _DriverInstaller = null;

        #region IInstallDriver 成员

        /// <summary>
        /// These members are implemented explicitly, so they are reachable only through an
        /// IInstallDriver reference, and each one delegates to DriverInstaller.
        /// </summary>
        USBDeviceStatus IInstallDriver.GetDeviceStatus()
        {
            return DriverInstaller.GetDeviceStatus();
        }

        /// <summary>
        /// Reporting true allows automatic driver installation; ManualInstallDriver stays available
        /// as the other route.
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

    /// <summary>
    /// Oil bath rated from 90 to 305 °C; its installer key is "TCBOil".
    /// </summary>
    [ConfigurableDeviceAttribute("6530")]
    public class T03OilBath : T03Base, ITemperatureController, ITemperatureReference, IInstallDriver
    {
        public T03OilBath()
            : base()
        {
        }

        protected override string CurrentDeviceID { get { return "TCBOilBath"; } }

        #region Data

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.LiquidBath;
        }


        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(90, 305, TemperatureUnit.C); }
        }

        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        /// <summary>
        /// The upper limit is 305 + 10 = 315, but the lower limit is 0 rather than 90 - 10, so set
        /// points may go below the rated minimum of 90.
        /// </summary>
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(0, 315, TemperatureUnit.C); }
        }

        #endregion

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBOil");
                return this._DriverInstaller;
            }
        }

        private USBDriverInstaller _DriverInstaller = null;

        #region IInstallDriver 成员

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

    /// <summary>
    /// Tube furnace rated from 250 to 1205 °C; it reports the FurnaceTube field type instead of
    /// LiquidBath, and its installer key is "TCBTube".
    /// </summary>
    [ConfigurableDeviceAttribute("6530")]
    public class T03TubeFurnace : T03Base, ITemperatureController, ITemperatureReference, IInstallDriver
    {
        public T03TubeFurnace()
            : base()
        {
        }

        protected override string CurrentDeviceID { get { return "TCBTubeFurnace"; } }

        #region Data

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.FurnaceTube;
        }

        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(250, 1205, TemperatureUnit.C); }
        }

        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        /// <summary>
        /// The upper limit is 1205 + 10 = 1215, and the lower limit is 0, well below the rated
        /// minimum of 250.
        /// </summary>
        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            get { return new TemperatureRange(0, 1215, TemperatureUnit.C); }
        }

        #endregion

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBTube");
                return this._DriverInstaller;
            }
        }

        private USBDriverInstaller _DriverInstaller = null;

        #region IInstallDriver 成员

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

    /// <summary>
    /// Water bath rated from -12 to 105 °C; its installer key is "TCBWater".
    /// </summary>
    [ConfigurableDeviceAttribute("6530")]
    public class T03WaterBath : T03Base, ITemperatureController, IInstallDriver
    {
        public T03WaterBath()
            : base()
        {
        }

        protected override string CurrentDeviceID { get { return "TCBWaterBath"; } }

        #region Data

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.LiquidBath;
        }

        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(-12, 105, TemperatureUnit.C); }
        }

        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            // Both limits sit 10 °C outside the rated range: -12 - 10 = -22 and 105 + 10 = 115.
            get { return new TemperatureRange(-22, 115, TemperatureUnit.C); }
        }

        #endregion

        public USBDriverInstaller DriverInstaller
        {
            get
            {
                if (this._DriverInstaller == null)
                    this._DriverInstaller = new USBDriverInstaller("TCBWater");
                return this._DriverInstaller;
            }
        }

        private USBDriverInstaller _DriverInstaller = null;

        #region IInstallDriver 成员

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

    /// <summary>
    /// Unlike the other four devices, this one does not implement IInstallDriver and has no
    /// DriverInstaller, so no driver status or installation is offered for it.
    /// </summary>
    [ConfigurableDeviceAttribute("6530")]
    public class T03LowTempWaterBath : T03Base, ITemperatureController, ITemperatureReference
    {

        public T03LowTempWaterBath()
            : base()
        {
        }

        /// <summary>
        /// The ID here is "T03" rather than a "TCB..." name like the other devices use.
        /// </summary>
        protected override string CurrentDeviceID { get { return "T03"; } }

        #region Data

        protected override TemperatureFieldType GetTemperatureFieldType()
        {
            return TemperatureFieldType.LiquidBath;
        }


        protected override TemperatureRange TemperatureFieldRatedRange
        {
            get { return new TemperatureRange(-60, 195, TemperatureUnit.C); }
        }

        protected override bool GetIsFixedTemperatureRange()
        {
            return true;
        }

        protected override TemperatureRange TemperatureFieldSetPointRange
        {
            // Both limits sit 10 °C outside the rated range of -60 to 195 °C: -60 - 10 = -70 and
            // 195 + 10 = 205.
            get { return new TemperatureRange(-70, 205, TemperatureUnit.C); }
        }

        #endregion
    }
}
