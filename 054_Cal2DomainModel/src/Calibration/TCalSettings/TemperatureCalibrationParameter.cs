/*
 * Holds the shared settings of a temperature calibration as one bindable object: the range,
 * allowed control deviation, fluctuation limits, settle and heat-preservation times, and
 * over-temperature settings. The short preset constructors chain into three full ones, which wrap
 * plain doubles in Temperature values that all share one unit. Fields that no constructor sets
 * keep their field initializers. Some getters derive a value when nothing is stored. The switch
 * heat-preservation flag and minutes fall back to the ordinary heat-preservation settings, and two
 * Temperature getters create a zero in the unit of ControlFluctuationLimits. After construction,
 * one method relabels every temperature with a new unit in place and another replaces each one
 * with a converted copy.
 */
using System;
using Cal2.MetrologyBase.Temperatures;
using Cal2.Windows.Mvvm;

namespace Cal2.DomainModel.Calibration.TCalSettings
{
    /// <summary>
    /// 温度校准设置-公共参数
    /// </summary>
    [Serializable]
    public class TemperatureCalibrationParameter : SimpleViewModel
    {
        /// <summary>
        /// 温度校准设置-公共参数
        /// </summary>
        public TemperatureCalibrationParameter()
        {
            // Every default temperature below uses the unit C, so a later unit change must go
            // through SetParameterUnit or SetUnitAndAutoConvert.
            var unit = Selbera.Domain.Thermology.TemperatureUnit.C;
            // The range starts with both ends at 0 and is meant to be filled in afterwards.
            TemperatureRange = new TemperatureRange(0, 0, unit);
            AllowableControlDeviation = new Temperature(5, unit);
            TemperatureFieldBalanceMinutes = 5;
            ControlFluctuationLimits = new Temperature(0.2, unit);
            FluctuateMinutes = 1;

            // The switch heat-preservation flag and minutes are not set here, so their getters
            // return these two values until they are given their own.
            EnableHeatPreservation = true;
            HeatPreservationMinutes = 5;
            MeasuringFluctuationLimits = new Temperature(0.5, unit);
            OverTemperatureValue = new Temperature(0, unit);
            VariationOfRepeatabilityTest = new Temperature(5, unit);

            // Over-temperature is off by default, and its duration of 1 minute repeats the field
            // initializer.
            EnableOverTemperature = false;
            OverTemperatureDurationMinutes = 1;
        }

        /// <summary>
        /// The preset form without the over-temperature threshold and duration: they take the
        /// defaults of the parameterless form (threshold 0, 1 minute).
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature)
            : this(unit, allowableControlDeviation, controlFluctuationLimits, fluctuateMinutes,
                   enableHeatPreservation, heatPreservationMinutes, measuringFluctuationLimits, enableOverTemperature, 0, 1)
        { }

        /// <summary>
        /// The preset form with a temperature range and without the over-temperature threshold and
        /// duration (threshold 0, 1 minute).
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double rangeDown,
            double rangeUp,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature)
            : this(unit, rangeDown, rangeUp, allowableControlDeviation, controlFluctuationLimits, fluctuateMinutes,
                   enableHeatPreservation, heatPreservationMinutes, measuringFluctuationLimits, enableOverTemperature, 0, 1)
        { }

        /// <summary>
        /// Preset without a range. It chains into the twelve-argument full constructor with both
        /// range ends at 0. VariationOfRepeatabilityTest is not set on this path, so its getter
        /// later supplies 0 in the unit of ControlFluctuationLimits.
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature,
            double overTemperatureValue,
            double overTemperatureDurationMinutes)
            : this(unit, 0, 0, allowableControlDeviation, controlFluctuationLimits, fluctuateMinutes,
                   enableHeatPreservation, heatPreservationMinutes, measuringFluctuationLimits, enableOverTemperature,
                   overTemperatureValue, overTemperatureDurationMinutes)
        { }

        /// <summary>
        /// Preset without a range that also takes the switch heat-preservation values. It chains
        /// into the fourteen-argument full constructor with both range ends at 0.
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature,
            double overTemperatureValue,
            double overTemperatureDurationMinutes,
            bool enableSwitchHeatPreservation,
            double switchHeatPreservationMinutes)
            : this(unit, 0, 0, allowableControlDeviation, controlFluctuationLimits, fluctuateMinutes,
                   enableHeatPreservation, heatPreservationMinutes, measuringFluctuationLimits, enableOverTemperature,
                   overTemperatureValue, overTemperatureDurationMinutes, enableSwitchHeatPreservation, switchHeatPreservationMinutes)
        { }

        /// <summary>
        /// Full constructor without switch values. The switch flag and minutes stay null, so their
        /// getters follow EnableHeatPreservation and HeatPreservationMinutes.
        /// VariationOfRepeatabilityTest is also left unset.
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double rangeDown,
            double rangeUp,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature,
            double overTemperatureValue,
            double overTemperatureDurationMinutes)
        {
            // Every Temperature built below takes the same unit argument, so all stored
            // temperatures agree on one unit. No constructor parameter takes the field balance
            // time, which is always 5 here.
            TemperatureRange = new TemperatureRange(rangeDown, rangeUp, unit);
            TemperatureFieldBalanceMinutes = 5;
            AllowableControlDeviation = new Temperature(allowableControlDeviation, unit);
            ControlFluctuationLimits = new Temperature(controlFluctuationLimits, unit);
            FluctuateMinutes = fluctuateMinutes;

            EnableHeatPreservation = enableHeatPreservation;
            HeatPreservationMinutes = heatPreservationMinutes;
            MeasuringFluctuationLimits = new Temperature(measuringFluctuationLimits, unit);
            // A threshold of 0 is stored as a real Temperature, so the lazy zero in the getter is
            // not needed on this path.
            OverTemperatureValue = new Temperature(overTemperatureValue, unit);

            EnableOverTemperature = enableOverTemperature;
            OverTemperatureDurationMinutes = overTemperatureDurationMinutes;
        }

        /// <summary>
        /// Same as the twelve-argument constructor, except that it also stores the two switch
        /// values. Because they arrive as non-nullable arguments, the backing fields always get a
        /// value, and the switch getters stop following the ordinary heat-preservation settings.
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double rangeDown,
            double rangeUp,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double measuringFluctuationLimits,
            bool enableOverTemperature,
            double overTemperatureValue,
            double overTemperatureDurationMinutes,
            bool enableSwitchHeatPreservation,
            double switchHeatPreservationMinutes)
        {
            TemperatureRange = new TemperatureRange(rangeDown, rangeUp, unit);
            TemperatureFieldBalanceMinutes = 5;
            AllowableControlDeviation = new Temperature(allowableControlDeviation, unit);
            ControlFluctuationLimits = new Temperature(controlFluctuationLimits, unit);
            FluctuateMinutes = fluctuateMinutes;

            EnableHeatPreservation = enableHeatPreservation;
            HeatPreservationMinutes = heatPreservationMinutes;
            MeasuringFluctuationLimits = new Temperature(measuringFluctuationLimits, unit);
            OverTemperatureValue = new Temperature(overTemperatureValue, unit);

            EnableOverTemperature = enableOverTemperature;
            OverTemperatureDurationMinutes = overTemperatureDurationMinutes;
            EnableSwitchHeatPreservation = enableSwitchHeatPreservation;
            SwitchHeatPreservationMinutes = switchHeatPreservationMinutes;
        }
        /// <summary>
        /// Preset that sets the fluctuation-test timings and the control rate in place of the
        /// measuring and over-temperature settings. The control rate defaults to 0 when omitted.
        /// </summary>
        public TemperatureCalibrationParameter(
            Selbera.Domain.Unit unit,
            double allowableControlDeviation,
            double controlFluctuationLimits,
            double fluctuateMinutes,
            bool enableHeatPreservation,
            double heatPreservationMinutes,
            double fluctuationTestDurationMinutes,
            double fluctuationTestIntervalSeconds,
            double holdingTimeAfterTheDisplacement,
            double temperatureControlRateValue = 0)
        {
            TemperatureRange = new TemperatureRange(0, 0, unit);
            TemperatureFieldBalanceMinutes = 5;
            AllowableControlDeviation = new Temperature(allowableControlDeviation, unit);
            ControlFluctuationLimits = new Temperature(controlFluctuationLimits, unit);
            FluctuateMinutes = fluctuateMinutes;

            EnableHeatPreservation = enableHeatPreservation;
            HeatPreservationMinutes = heatPreservationMinutes;
            FluctuationTestDurationMinutes = fluctuationTestDurationMinutes;
            FluctuationTestIntervalSeconds = fluctuationTestIntervalSeconds;
            HoldingTimeAfterTheDisplacement = holdingTimeAfterTheDisplacement;
            TemperatureControlRateValue = temperatureControlRateValue;
            // Measuring limits and the over-temperature threshold become 0 in the given unit and
            // over-temperature is disabled. The duration is set to 0, which replaces the field
            // initializer of 1.
            MeasuringFluctuationLimits = new Temperature(0, unit);
            OverTemperatureValue = new Temperature(0, unit);
            EnableOverTemperature = false;
            OverTemperatureDurationMinutes = 0;
        }

        /// <summary>
        /// Object-valued properties such as this one store their value through SetPropertyValue
        /// with the name as a string and a true flag. The numeric and bool properties pass a lambda
        /// naming the property instead.
        /// </summary>
        private TemperatureRange _TemperatureRange;
        public TemperatureRange TemperatureRange
        {
            get
            {
                return _TemperatureRange;
            }
            set
            {
                SetPropertyValue(ref _TemperatureRange, value, "TemperatureRange", true);
            }
        }

        private Temperature _AllowableControlDeviation;
        public Temperature AllowableControlDeviation
        {
            get
            {
                return _AllowableControlDeviation;
            }
            set
            {
                SetPropertyValue(ref _AllowableControlDeviation, value, "AllowableControlDeviation", true);
            }
        }

        /// <summary>
        /// Every constructor sets this to 5, so only a later assignment changes it.
        /// </summary>
        private double _TemperatureFieldBalanceMinutes;
        public double TemperatureFieldBalanceMinutes
        {
            get
            {
                return _TemperatureFieldBalanceMinutes;
            }
            set
            {
                SetPropertyValue(ref _TemperatureFieldBalanceMinutes, value, () => TemperatureFieldBalanceMinutes);
            }
        }

        private Temperature _ControlFluctuationLimits;
        public Temperature ControlFluctuationLimits
        {
            get
            {
                return _ControlFluctuationLimits;
            }
            set
            {
                SetPropertyValue(ref _ControlFluctuationLimits, value, "ControlFluctuationLimits", true);
            }
        }

        private double _FluctuateMinutes;
        public double FluctuateMinutes
        {
            get
            {
                return _FluctuateMinutes;
            }
            set
            {
                SetPropertyValue(ref _FluctuateMinutes, value, () => FluctuateMinutes);
            }
        }

        private bool _EnableHeatPreservation;
        public bool EnableHeatPreservation
        {
            get
            {
                return _EnableHeatPreservation;
            }
            set
            {
                SetPropertyValue(ref _EnableHeatPreservation, value, () => EnableHeatPreservation);
            }
        }

        private double _HeatPreservationMinutes;
        public double HeatPreservationMinutes
        {
            get
            {
                return _HeatPreservationMinutes;
            }
            set
            {
                SetPropertyValue(ref _HeatPreservationMinutes, value, () => HeatPreservationMinutes);
            }
        }
        /// <summary>
        /// Nullable backing field: null means "not set separately", and the getter then mirrors
        /// EnableHeatPreservation.
        /// </summary>
        private bool? _EnableSwitchHeatPreservation;
        public bool? EnableSwitchHeatPreservation
        {
            get
            {
                // Because of this fallback the getter never returns null. For example, with the
                // backing field null and EnableHeatPreservation true it returns true. After the
                // property is assigned false it returns false whatever EnableHeatPreservation is,
                // and assigning null restores the mirroring.
                if (!_EnableSwitchHeatPreservation.HasValue)
                {
                    return EnableHeatPreservation;
                }

                return _EnableSwitchHeatPreservation;
            }
            set
            {
                SetPropertyValue(ref _EnableSwitchHeatPreservation, value, () => EnableSwitchHeatPreservation);
            }
        }

        /// <summary>
        /// Same fallback scheme as the switch flag, but tied to HeatPreservationMinutes.
        /// </summary>
        private double? _SwitchHeatPreservationMinutes;
        public double? SwitchHeatPreservationMinutes
        {
            get
            {
                // For example, with nothing stored and HeatPreservationMinutes at 5, this returns
                // 5. Changing HeatPreservationMinutes to 8 then changes the result to 8 as well,
                // since nothing is cached.
                if (!_SwitchHeatPreservationMinutes.HasValue)
                {
                    return HeatPreservationMinutes;
                }

                return _SwitchHeatPreservationMinutes;
            }
            set
            {
                SetPropertyValue(ref _SwitchHeatPreservationMinutes, value, () => SwitchHeatPreservationMinutes);
            }
        }
        /// <summary>
        /// The initializers of 10 minutes and 10 seconds apply to every constructor except the
        /// fluctuation-test preset, which overwrites both.
        /// </summary>
        private double _FluctuationTestDurationMinutes = 10;
        public double FluctuationTestDurationMinutes
        {
            get
            {
                return _FluctuationTestDurationMinutes;
            }
            set
            {
                SetPropertyValue(ref _FluctuationTestDurationMinutes, value, () => FluctuationTestDurationMinutes);
            }
        }

        private double _FluctuationTestIntervalSeconds = 10;
        public double FluctuationTestIntervalSeconds
        {
            get
            {
                return _FluctuationTestIntervalSeconds;
            }
            set
            {
                SetPropertyValue(ref _FluctuationTestIntervalSeconds, value, () => FluctuationTestIntervalSeconds);
            }
        }

        /// <summary>
        /// Keeps its initializer of 2 unless the fluctuation-test preset or a later assignment sets
        /// it.
        /// </summary>
        private double _HoldingTimeAfterTheDisplacement = 2;
        public double HoldingTimeAfterTheDisplacement
        {
            get
            {
                return _HoldingTimeAfterTheDisplacement;
            }
            set
            {
                SetPropertyValue(ref _HoldingTimeAfterTheDisplacement, value, () => HoldingTimeAfterTheDisplacement);
            }
        }

        /// <summary>
        /// Left at 0 by every constructor except the fluctuation-test preset, where it defaults to
        /// 0 anyway when omitted.
        /// </summary>
        private double _TemperatureControlRateValue;
        public double TemperatureControlRateValue
        {
            get
            {
                return _TemperatureControlRateValue;
            }
            set
            {
                SetPropertyValue(ref _TemperatureControlRateValue, value, () => TemperatureControlRateValue);
            }
        }
        private Temperature _MeasuringFluctuationLimits;
        public Temperature MeasuringFluctuationLimits
        {
            get
            {
                return _MeasuringFluctuationLimits;
            }
            set
            {
                SetPropertyValue(ref _MeasuringFluctuationLimits, value, "MeasuringFluctuationLimits", true);
            }
        }

        private bool _EnableOverTemperature;
        public bool EnableOverTemperature
        {
            get
            {
                return _EnableOverTemperature;
            }
            set
            {
                SetPropertyValue(ref _EnableOverTemperature, value, () => EnableOverTemperature);
            }
        }

        private Temperature _OverTemperatureValue;
        public Temperature OverTemperatureValue
        {
            get
            {
                // A missing threshold is created on first read as 0 in the unit of
                // ControlFluctuationLimits. If ControlFluctuationLimits is also null, the getter
                // returns null.
                if (_OverTemperatureValue == null && ControlFluctuationLimits != null)
                {
                    // This writes the backing field directly and does not go through
                    // SetPropertyValue, so creating the zero on read is not routed through the
                    // setter.
                    _OverTemperatureValue = new Temperature(0, ControlFluctuationLimits.Unit);
                }
                return _OverTemperatureValue;
            }
            set
            {
                SetPropertyValue(ref _OverTemperatureValue, value, "OverTemperatureValue", true);
            }
        }

        /// <summary>
        /// The initializer of 1 holds for constructors that do not pass a duration. The
        /// fluctuation-test preset overwrites it with 0.
        /// </summary>
        private double _OverTemperatureDurationMinutes = 1;
        public double OverTemperatureDurationMinutes
        {
            get
            {
                return _OverTemperatureDurationMinutes;
            }
            set
            {
                SetPropertyValue(ref _OverTemperatureDurationMinutes, value, () => OverTemperatureDurationMinutes);
            }
        }
        /// <summary>
        /// No constructor sets this flag, so it starts false.
        /// </summary>
        private bool _IsOverTemperatureNeedWaitingStability;
        public bool IsOverTemperatureNeedWaitingStability
        {
            get
            {
                return _IsOverTemperatureNeedWaitingStability;
            }
            set
            {
                SetPropertyValue(ref _IsOverTemperatureNeedWaitingStability, value, () => IsOverTemperatureNeedWaitingStability);
            }
        }
        private Temperature _VariationOfRepeatabilityTest;
        public Temperature VariationOfRepeatabilityTest
        {
            get
            {
                // Requires ControlFluctuationLimits to be non-null, because its unit is read
                // without a check. Every constructor sets ControlFluctuationLimits, but assigning
                // null to it afterwards would make this read fail.
                if (_VariationOfRepeatabilityTest == null)
                {
                    // As with the over-temperature threshold, the created zero is written straight
                    // to the field and not through the setter.
                    _VariationOfRepeatabilityTest = new Temperature(0, ControlFluctuationLimits.Unit);
                }
                return _VariationOfRepeatabilityTest;
            }
            set
            {
                SetPropertyValue(ref _VariationOfRepeatabilityTest, value, "VariationOfRepeatabilityTest", true);
            }
        }
        /// <summary>
        /// No constructor sets this, so it stays at 5 until assigned.
        /// </summary>
        private double _WaiteMinutesBeforeReading = 5;
        public double WaiteMinutesBeforeReading
        {
            get
            {
                return _WaiteMinutesBeforeReading;
            }
            set
            {
                SetPropertyValue(ref _WaiteMinutesBeforeReading, value, () => WaiteMinutesBeforeReading);
            }
        }
        /// <summary>
        /// Changes only the unit label of each temperature and leaves its number as it is. For
        /// example, an AllowableControlDeviation of 5 in C becomes 5 in the new unit. The
        /// Temperature objects are changed in place, so anything else holding the same instances
        /// sees the new unit, and the property setters are not called.
        /// </summary>
        public void SetParameterUnit(Selbera.Domain.Unit unit)//强制设置参数的单位
        {
            // The range's two ends are separate Temperature objects, so both must be relabeled, or
            // the range would mix units.
            TemperatureRange.Lower.Unit = TemperatureRange.Upper.Unit = unit;
            AllowableControlDeviation.Unit = unit;
            ControlFluctuationLimits.Unit = unit;
            MeasuringFluctuationLimits.Unit = unit;
            if (VariationOfRepeatabilityTest == null)
                VariationOfRepeatabilityTest = new Temperature(5, Selbera.Domain.Thermology.TemperatureUnit.C);
            // Reading the property here may first create the lazy zero, which then gets relabeled
            // like the rest.
            VariationOfRepeatabilityTest.Unit = unit;
            // The threshold getter creates a zero whenever ControlFluctuationLimits is set, so in
            // practice this relabels that zero or the stored value.
            if (OverTemperatureValue != null)
                OverTemperatureValue.Unit = unit;
        }
        /// <summary>
        /// Unlike SetParameterUnit, this replaces each temperature with a converted copy and
        /// assigns it back through the property setters. The original objects are left untouched,
        /// so other holders of them keep the old unit and value.
        /// </summary>
        public void SetUnitAndAutoConvert(Selbera.Domain.Unit unit)//根据输入的单位，并且进行数值集合单位转换
        {
            // Only the range uses ToUnit. Every other temperature uses ToUnit_Span, so the range
            // and the limits may be converted differently.
            TemperatureRange = TemperatureRange.ToUnit(unit);
            AllowableControlDeviation = AllowableControlDeviation.ToUnit_Span(unit);
            ControlFluctuationLimits = ControlFluctuationLimits.ToUnit_Span(unit);
            MeasuringFluctuationLimits = MeasuringFluctuationLimits.ToUnit_Span(unit);
            if (VariationOfRepeatabilityTest == null)
                VariationOfRepeatabilityTest = new Temperature(5, Selbera.Domain.Thermology.TemperatureUnit.C);
            // The getter has already created a zero in the unit of ControlFluctuationLimits when
            // nothing was stored, so this converts either that zero or the stored value.
            VariationOfRepeatabilityTest = VariationOfRepeatabilityTest.ToUnit_Span(unit);
            // The converted threshold goes back through the setter, replacing the lazily created
            // or stored instance.
            if (OverTemperatureValue != null)
                OverTemperatureValue = OverTemperatureValue.ToUnit_Span(unit);
        }
    }
}
