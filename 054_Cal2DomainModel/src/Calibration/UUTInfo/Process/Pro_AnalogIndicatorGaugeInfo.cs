/*
 * Holds the calibration settings of an analog indicator gauge on top of the shared
 * temperature-gauge base: simulation mode, negative and positive deviation values, repeatability
 * text, power supply and signal processing. Initialization fills in defaults, ParseUUT loads
 * values from a UUT record and ConvertToUUT writes them back. Each of these calls the base version
 * first, so the values set here are applied last. The two simulation-gauge flags and
 * ElectricalUnitString are worked out from the current sub type and the base IsTCType flag rather
 * than stored.
 */
using System;
using System.Linq;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.MetrologyBase;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 模拟式指示仪（校准UUTInfo）
    /// </summary>

    [Serializable]
    public class Pro_AnalogIndicatorGaugeInfo : Pro_TemperatureGaugeInfoBase 
    {
        //模拟式指示仪注入模式
        private SimulationType _SelectedSimulationType;

        //偏离值
        private double _NegativeDeviationValue;
        private double _PositiveDeviationValue;

        //重复性描述
        private string _RepeatabilityDescription;

        //供电电压
        private double? _PowerSupplyValue;
        public string _PowerSupplyUnit;


        //信号处理
        Pro_BaseErrorCalType _BaseErrorCalType = Pro_BaseErrorCalType.CalWithAccurate;

        /// <summary>
        /// Both constructors only forward to the base, so defaults come from the field initializers
        /// and from Initialization.
        /// </summary>
        public Pro_AnalogIndicatorGaugeInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_AnalogIndicatorGaugeInfo()
            : base()
        {
        }

        public SimulationType SelectedSimulationType
        {
            get { return _SelectedSimulationType; }
            set { SetPropertyValue<SimulationType>(ref _SelectedSimulationType, value, () => SelectedSimulationType); }
        }

        /// <summary>
        /// True when the selected sub type has the same ID that Initialization picks as the
        /// default, so a freshly initialized gauge reports full-range simulation; SubUUTType is
        /// dereferenced, so it must be non-null when this is read.
        /// </summary>
        public bool IsFullRangeSimulationGauge
        {
            get { return SubUUTType.UUTTypeID == 40008010; }
        }

        /// <summary>
        /// Compares against a different sub type ID, so the two flags are never both true, and both
        /// are false for any other sub type.
        /// </summary>
        public bool IsDeviationSimulationGauge
        {
            get { return SubUUTType.UUTTypeID == 40008020; }
        }

        public double NegativeDeviationValue
        {
            get { return _NegativeDeviationValue; }
            set { SetPropertyValue<double>(ref _NegativeDeviationValue, value, () => NegativeDeviationValue); }
        }

        public double PositiveDeviationValue
        {
            get { return _PositiveDeviationValue; }
            set { SetPropertyValue<double>(ref _PositiveDeviationValue, value, () => PositiveDeviationValue); }
        }

        /// <summary>
        /// Unit label for the simulated electrical signal: mV when the base IsTCType is true,
        /// otherwise Ω.
        /// </summary>
        public string ElectricalUnitString
        {
            get
            {
                if (IsTCType)
                    return "mV";
                else
                    return "Ω";
            }
        }

        public string RepeatabilityDescription
        {
            get { return _RepeatabilityDescription; }
            set { SetPropertyValue<string>(ref _RepeatabilityDescription, value, () => RepeatabilityDescription); }
        }

        public double? PowerSupplyValue
        {
            get { return _PowerSupplyValue; }
            set { SetPropertyValue<double?>(ref _PowerSupplyValue, value, "PowerSupplyValue"); }
        }

        public string PowerSupplyUnit
        {
            get { return _PowerSupplyUnit; }
            set { SetPropertyValue<string>(ref _PowerSupplyUnit, value, "PowerSupplyUnit"); }
        }
        /// <summary>
        /// Joins value and unit with no separator, e.g. 24 and "V" give "24V". With no value it
        /// returns an empty string even if a unit is set, and a null unit simply drops out of the
        /// format.
        /// </summary>
        public string PowerSupplyValueStr
        {
            get
            {
                if (PowerSupplyValue.HasValue)
                {
                    return String.Format("{0}{1}", PowerSupplyValue, PowerSupplyUnit);
                }
                else
                {
                    return "";
                }
            }
        }

        //信号处理
        private ElectricSignalProcessingType _ElectricSignalProcessingType;
        public ElectricSignalProcessingType ElectricSignalProcessingType
        {
            get { return _ElectricSignalProcessingType; }
            set { SetPropertyValue<ElectricSignalProcessingType>(ref _ElectricSignalProcessingType, value, () => ElectricSignalProcessingType); }
        }
        /// <summary>
        /// 判定线性
        /// </summary> 
        public bool IsLinerProcessType
        {
            get
            {
                return ElectricSignalProcessingType == ElectricSignalProcessingType.Linear;
            }
        }
        public Pro_BaseErrorCalType BaseErrorCalType
        {
            get { return _BaseErrorCalType; }
            set { SetPropertyValue<Pro_BaseErrorCalType>(ref _BaseErrorCalType, value, "BaseErrorCalType"); }
        }
        /// <summary>
        /// Base defaults are applied first and then overridden here: 0.5 accuracy over a 0 to 100
        /// °C input range.
        /// </summary>
        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 0.5;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;
            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_ANALOGUE_INDICATOR);
            // Picks the default sub type from the list of the type fetched just above;
            // FirstOrDefault leaves null if that ID is absent, and the flag properties above
            // dereference it.
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40008010);
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);

            // NaN on the record means no value, so the current value, the default or an earlier
            // one, is kept.
            if (!double.IsNaN(uut.PositiveDeviationValue))
            {
                PositiveDeviationValue = uut.PositiveDeviationValue;
            }
            if (!double.IsNaN(uut.NegativeDeviationValue))
            {
                NegativeDeviationValue = uut.NegativeDeviationValue;
            }
            //信号处理
            ElectricSignalProcessingType = uut.ElectricSignalProcessingType;
        }

        public override UUT ConvertToUUT()
        {
            // The base call's return value is ignored; the values below are written onto the
            // inherited UUT property, which is then returned.
            base.ConvertToUUT();

            // Same NaN guard as ParseUUT, so an unset value never overwrites what the record
            // already holds.
            if (!double.IsNaN(PositiveDeviationValue))
            {
                UUT.PositiveDeviationValue = PositiveDeviationValue;
            }
            if (!double.IsNaN(NegativeDeviationValue))
            {
                UUT.NegativeDeviationValue = NegativeDeviationValue;
            }
            //信号处理
            UUT.ElectricSignalProcessingType = ElectricSignalProcessingType;
            return UUT;
        }

        /// <summary>
        /// 切换子类别时候发生
        /// </summary>
        public override void SelectionChanged()
        {
            // Only the base behaviour runs on a sub type change; deviation and simulation values
            // are not reset here.
            base.SelectionChanged();
        }

    }
}
