/*
 * Holds the calibration settings of a temperature circuit detector on top of the shared
 * temperature-gauge base: a full-scale accuracy, a fixed error value, a circuit cycle and the
 * base-error calculation type. Initialization sets defaults, and ParseUUT and ConvertToUUT map
 * these fields to and from a UUT record, each calling the base version first.
 */
using System;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 电路检测仪 （校准UUTInfo）
    /// </summary>
     [Serializable]
    public class Pro_CircuitDetectorInfo : Pro_TemperatureGaugeInfoBase
    {
        private double _FixedErrorValue;
        private double _CircuitCycle;

        //信号处理
        Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;

        public Pro_CircuitDetectorInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_CircuitDetectorInfo()
            : base()
        {
        }

        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get { return _BaseErrorCalType; }
            set { SetPropertyValue<Pro_BaseErrorCalType>(ref _BaseErrorCalType, value, "BaseErrorCalType"); }
        }

        public double FixedErrorValue
        {
            get { return _FixedErrorValue; }
            set { SetPropertyValue<double>(ref _FixedErrorValue, value, () => FixedErrorValue); }
        }

        public double CircuitCycle
        {
            get { return _CircuitCycle; }
            set { SetPropertyValue<double>(ref _CircuitCycle, value, () => CircuitCycle); }
        }

        /// <summary>
        /// The record's ToleranceFullSpan maps to FullScaleAccuracy and its ToleranceSpan maps to
        /// FixedErrorValue, and ConvertToUUT mirrors both mappings.
        /// </summary>
        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Each nullable record field is copied only when it has a value, so missing fields
            // leave the current values, such as those from Initialization, in place.
            if (uut.ToleranceFullSpan.HasValue)
            {
                FullScaleAccuracy = uut.ToleranceFullSpan.Value;
            }
            if (uut.ToleranceSpan.HasValue)
            {
                FixedErrorValue = uut.ToleranceSpan.Value;
            }
            if (uut.CircuitCycle.HasValue)
            {
                CircuitCycle = uut.CircuitCycle.Value;
            }
            // A null value on the record keeps the CalWithAccurate default from the field
            // initializer.
            if (uut.SelectedBaseErrorCalType != null)
            {
                BaseErrorCalType = uut.SelectedBaseErrorCalType;
            }
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            // NaN marks an unset number, so that field is skipped and the record keeps its earlier
            // value.
            if (!double.IsNaN(FullScaleAccuracy))
            {
                UUT.ToleranceFullSpan = FullScaleAccuracy;
            }
            if (!double.IsNaN(FixedErrorValue))
            {
                UUT.ToleranceSpan = FixedErrorValue;
            }
            if (!double.IsNaN(CircuitCycle))
            {
                UUT.CircuitCycle = CircuitCycle;
            }
            //信号处理
            if (BaseErrorCalType != null)
            {
                UUT.SelectedBaseErrorCalType = BaseErrorCalType;
            }
            return UUT;
        }

        /// <summary>
        /// Sets defaults of 0.5 accuracy, 0.1 resolution and a cycle of 10 over a 0 to 100 °C input
        /// range; only the main type is chosen here, not a SubUUTType.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 0.5;
            Resolution = 0.1;
            CircuitCycle = 10;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR);
        }
    }
}
