/*
 * Holds the calibration settings of a temperature display gauge on top of the shared
 * temperature-gauge base: simulation mode, deviation limits, repeatability text and power supply.
 * Initialization sets defaults, including deviations of +50 and -50 and the default sub type.
 * ParseUUT and ConvertToUUT then copy these fields between this object and a UUT record, after the
 * base call. The sub type together with the simulation mode decides which of three flags is set:
 * digital, full-range simulation or deviation simulation.
 */
using System;
using System.Linq;
using Selbera.Domain.Thermology;
using Cal2.Wpf.ModuleBase.Configuration;
using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel.Calibration.UUTInfo.Process
{
    /// <summary>
    /// 温度显示仪（校准UUTInfo）
    /// </summary>
    [Serializable]
    public class Pro_TemperatureDisplayGaugeInfo : Pro_TemperatureGaugeInfoBase 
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

        public Pro_TemperatureDisplayGaugeInfo(UUT uut)
            : base(uut)
        {
        }

        public Pro_TemperatureDisplayGaugeInfo()
            : base()
        {
        }

        public SimulationType SelectedSimulationType
        {
            get { return _SelectedSimulationType; }
            set { SetPropertyValue<SimulationType>(ref _SelectedSimulationType, value, () => SelectedSimulationType); }
        }

        /// <summary>
        /// True for the sub type that Initialization chooses by default, whatever the simulation
        /// mode.
        /// </summary>
        public bool IsDigitalGauge
        {
            get { return SubUUTType.UUTTypeID == 40006010; }
        }

        /// <summary>
        /// Needs both the second sub type ID and FullRange mode; with that sub type and any mode
        /// other than FullRange or Deviation, neither simulation flag is true.
        /// </summary>
        public bool IsFullRangeSimulationGauge
        {
            get { return SubUUTType.UUTTypeID == 40006020 && SelectedSimulationType == SimulationType.FullRange; }
        }

        public bool IsDeviationSimulationGauge
        {
            get { return SubUUTType.UUTTypeID == 40006020 && SelectedSimulationType == SimulationType.Deviation; }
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
        /// Joins value and unit with no separator, e.g. 24 and "V" give "24V"; without a value the
        /// result is an empty string.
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

        public override void Initialization()
        {
            base.Initialization();

            FullScaleAccuracy = 1;
            Resolution = 0.1;
            InputSignalLRV = 0;
            InputSignalURV = 100;
            InputSignalUnit = TemperatureUnit.C;

            // Deviation limits default to +50 and -50.
            PositiveDeviationValue = 50;
            NegativeDeviationValue = -50;

            UUTType = UUTTypeHelper.GetUUTType(UUTTypeConstant.PRO_TEMPERATURE_DISPLAY);
            // FirstOrDefault leaves SubUUTType null if the list lacks this ID, and all three flag
            // properties dereference it.
            SubUUTType = UUTType.SubUUTTypeList.FirstOrDefault(t => t.UUTTypeID == 40006010);
        }

        public override void ParseUUT(UUT uut)
        {
            base.ParseUUT(uut);
            // The simulation type is taken from the record with no guard.
            SelectedSimulationType = uut.SimulationType;

            // Power supply value and unit are copied only when present, so a record without them
            // keeps the current ones; the deviations and the repeatability text below are copied
            // as they are, including NaN or null.
            if (uut.PowerSupplyValue.HasValue)
                PowerSupplyValue = uut.PowerSupplyValue;
            if (!string.IsNullOrEmpty(uut.PowerSupplyUnit))
                PowerSupplyUnit = uut.PowerSupplyUnit;

            PositiveDeviationValue = uut.PositiveDeviationValue;
            NegativeDeviationValue = uut.NegativeDeviationValue;
            RepeatabilityDescription = uut.RepeatabilityDescription;
        }

        public override UUT ConvertToUUT()
        {
            base.ConvertToUUT();
            UUT.SimulationType = SelectedSimulationType;

            // Deviations and repeatability are written without a guard, so a null description
            // replaces the record's text; the power supply fields are written only when set.
            UUT.PositiveDeviationValue = PositiveDeviationValue;
            UUT.NegativeDeviationValue = NegativeDeviationValue;
            UUT.RepeatabilityDescription = RepeatabilityDescription;
            if (PowerSupplyValue.HasValue)
                UUT.PowerSupplyValue = PowerSupplyValue.Value;
            if (!string.IsNullOrEmpty(PowerSupplyUnit))
                UUT.PowerSupplyUnit = PowerSupplyUnit;
            return UUT;
        }
    }
}
