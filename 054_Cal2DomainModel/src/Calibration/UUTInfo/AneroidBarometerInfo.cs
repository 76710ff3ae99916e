/*
 * Describes an aneroid barometer as a pressure gauge with a sub-type, mapped to and from the
 * shared UUT record. Parsing fixes the sensor type, reads the sub-type and defaults a missing
 * resolution to 0.1; conversion writes the sub-type and resolution back.
 */
using System;

using Selbera.Domain.Thermology;
using Cal2.MetrologyBase;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.UUTInfo
{
    [Serializable]
    public class AneroidBarometerInfo : PressureGaugeInfo
    {
        #region Fields

        private DomainModel.SubDUTType.AneroidBarometerType _AneroidBarometerType = SubDUTType.AneroidBarometerType.GeneralAneroidBarometer;

        #endregion
        #region Constructors

        public AneroidBarometerInfo()
            : base()
        {
        }

        public AneroidBarometerInfo(UUT uut)
            :base(uut)
        {
        }

        #endregion

        #region Properties

        public DomainModel.SubDUTType.AneroidBarometerType AneroidBarometerType
        {
            get { return _AneroidBarometerType; }
            set { SetPropertyValue(ref _AneroidBarometerType, value, () => AneroidBarometerType); }
        }

        /// <summary>
        /// Static initializers run in textual order, so this must stay above
        /// _DefaultTemperatureUnitString, which calls ToString on it.
        /// </summary>
        private static Selbera.Domain.Unit DefaultTemperatureUnit = Selbera.Domain.Thermology.TemperatureUnit.Parse("°C");
        private static string _DefaultTemperatureUnitString = DefaultTemperatureUnit.ToString();
        public static string DefaultTemperatureUnitString
        {
            get
            {
                return _DefaultTemperatureUnitString;
            }
        }

        /// <summary>
        /// Returns the same °C string for every instance; the unit is not stored per device.
        /// </summary>
        public String TemperatureUnitName
        {
            get
            {
                return DefaultTemperatureUnitString;
            }
        }

        #endregion

        #region Functions

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Fixed regardless of the data in uut, replacing any sensor type that base.ParseUUT
            // set.
            this.SensorType = Cal2.MetrologyBase.PressureSensorType.A;
            this.AneroidBarometerType = SubDUTType.AneroidBarometerType.CreateFromSubUUTType(uut.UUTSubType);
            // A null uut.Resolution gives 0.1; a value such as 0.05 is kept as 0.05.
            this.Resolution = !uut.Resolution.HasValue ? 0.1 : uut.Resolution.Value;
        }

        public override UUT ConvertToUUT()
        {
            // The base result is not used; sub-type and resolution are then written onto this.UUT,
            // which is what gets returned.
            base.ConvertToUUT();
            this.UUT.UUTSubType = this.AneroidBarometerType.ConvertToSubUUTType(UUTType);
            this.UUT.Resolution = this.Resolution;
            return this.UUT;
        }

        #endregion
    }
}
