/*
 * Holds the calibration settings of a digital temperature indicator on top of the shared
 * temperature-gauge base: the indicator sub type, the control mode and the base-error calculation
 * type. Initialization, ParseUUT and ConvertToUUT each run the base version first. The parse and
 * convert steps map IndicatorGaugeType to the record's UUTSubType and also copy the control mode
 * and the calculation type.
 */
using System;
using System.Linq;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 温度指示仪（校准UUTInfo）
    /// </summary> 
    [Serializable]
    public class Pro_TemperatureIndicatorGaugeInfo : Pro_TemperatureGaugeInfoBase 
    {
        //信号处理
        Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;

        public Pro_TemperatureIndicatorGaugeInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_TemperatureIndicatorGaugeInfo()
            : base()
        {
        }

        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get { return _BaseErrorCalType; }
            set { SetPropertyValue<Pro_BaseErrorCalType>(ref _BaseErrorCalType, value, "BaseErrorCalType"); }
        }

        /// <summary>
        /// Initialization sets this to the same sub type as SubUUTType, but it is kept in its own
        /// field; this class exchanges this field, not SubUUTType, with the record's UUTSubType.
        /// </summary>
        private UUTType _IndicatorGaugeType;
        public UUTType IndicatorGaugeType
        {
            get { return _IndicatorGaugeType; }
            set { SetPropertyValue<UUTType>(ref _IndicatorGaugeType, value, () => IndicatorGaugeType); }
        }

        private ProcessControlModeType _SelectedControlModeType;
        public ProcessControlModeType SelectedControlModelType
        {
            get { return _SelectedControlModeType; }
            set { SetPropertyValue<ProcessControlModeType>(ref _SelectedControlModeType, value, () => SelectedControlModelType); }
        }

        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 0.5;
            Resolution = 0.1;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            IndicatorGaugeType = UUTTypeHelper.GetUUTSubType(40001010);

            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_DIGITAL_INDICATOR);
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40001010);
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // A null sub type or calculation type on the record keeps the current value, while the
            // control mode is copied with no guard.
            if (uut.UUTSubType != null)
            {
                IndicatorGaugeType = uut.UUTSubType;
            }

            SelectedControlModelType = uut.ControlModeType;

            if (uut.SelectedBaseErrorCalType != null)
            {
                BaseErrorCalType = uut.SelectedBaseErrorCalType;
            }
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();

            // The null guards mirror ParseUUT, so unset values never clear the record's fields.
            if (IndicatorGaugeType != null)
            {
                UUT.UUTSubType = IndicatorGaugeType;
            }
            UUT.ControlModeType = SelectedControlModelType;

            if (BaseErrorCalType != null)
            {
                UUT.SelectedBaseErrorCalType = BaseErrorCalType;
            }

            return UUT;
        }

        /// <summary>
        /// 切换子类别时候发生
        /// </summary>
        public override void SelectionChanged()
        {
            base.SelectionChanged();
        }
    }
}
