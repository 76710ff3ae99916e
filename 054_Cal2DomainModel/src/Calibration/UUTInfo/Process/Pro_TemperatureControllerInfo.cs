/*
 * Holds the calibration settings of a temperature controller, adding a tolerance type to the
 * shared temperature-gauge base. Initialization sets defaults, including a fixed input signal
 * type. ParseUUT takes the tolerance type from the inherited Accuracy object, and ConvertToUUT
 * writes it back as SelectedToleranceType.
 */
using System;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 温度控制器（校准UUTInfo）
    /// </summary>
    [Serializable]
    public class Pro_TemperatureControllerInfo : Pro_TemperatureGaugeInfoBase 
    {
        private AccuracyType _ToleranceType;

        public AccuracyType ToleranceType
        {
            get { return _ToleranceType; }
            set { SetPropertyValue<AccuracyType>(ref _ToleranceType, value, () => ToleranceType); }
        }

        public Pro_TemperatureControllerInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_TemperatureControllerInfo()
            : base()
        {
        }

        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 1;
            Resolution = 0.1;
            InputSignalLRV = 0;
            InputSignalURV = 1000;
            InputSignalUnit = TemperatureUnit.C;
            ToleranceType = AccuracyType.FullSpan;

            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER);
            // The input signal type is looked up by a fixed sub-type ID; no SubUUTType is set for
            // this gauge.
            InputSignalType = UUTTypeHelper.GetUUTSubType(20010002);
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // Taken from the inherited Accuracy object rather than from the record, and read only
            // after the base parse has run.
            ToleranceType = Accuracy.Type;
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            UUT.SelectedToleranceType = ToleranceType;
            return UUT;
        }

        /// <summary>
        /// The range counts as valid when both ends are numbers; the order of the ends is not
        /// checked, so 100 to 0 also passes.
        /// </summary>
        public bool IsValialRange()
        {
            if (double.IsNaN(InputSignalLRV) || double.IsNaN(InputSignalURV))
                return false;
            return true;
        }
    }
}
