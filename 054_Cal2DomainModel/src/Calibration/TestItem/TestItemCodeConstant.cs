/*
 * Holds string codes for calibration test items. These codes are the kind passed as the code to
 * TestResultItemBase constructors, where Initialize matches them against CalibrationItem.Code.
 * That match uses ordinary string equality, which is exact and case-sensitive, so the value of a
 * code matters rather than its constant name. Because these are const fields, their values are
 * copied into every referencing assembly when it is compiled, and changing one requires rebuilding
 * those callers.
 */
using System;

namespace Cal2.DomainModel.Calibration.TestItem
{
    /// <summary>
    /// The class declares only constants, so instances carry no data and callers use the class name
    /// directly.
    /// </summary>
    [Serializable]
    public class TestItemCodeConstant
    {
        public const string APPEARANCE_CHECK = "AppearanceCheck";
        public const string READING_ERROR = "ReadingError";
        public const string HYSTERESIS_ERROR = "HysteresisError";
        public const string SET_POINT_DEVIATION = "SetPointDeviation";
        public const string DIFFERENTIAL_GAP = "DifferentialGap";
        public const string SWITCH_REPEATABILITY_ERROR = "SwitchRepeatabilityError";
        public const string THERMAL_SIMULATION_ERROR = "ThermalSimulationError";
        public const string TIME_CONSTANT = "TimeConstant";
        /// <summary>
        /// The constant name and its value are split differently; search by the value
        /// "AngularAdjustmentError" when matching stored codes.
        /// </summary>
        public const string ANGUL_ARADJUSTMENT_ERROR = "AngularAdjustmentError";
        public const string THERMAL_STABILITY = "ThermalStability";
        public const string STABILITY = "Stability";
        public const string INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// This code differs from INSULATION_RESISTANCE only by its suffix, so a match on one never
        /// selects the other.
        /// </summary>
        public const string INSULATION_RESISTANCE_HIGH = "InsulationResistance_High";
        public const string INSULATION_STRENGTH = "InsulationStrength";
        public const string LINEARITY = "Linearity";
        public const string DELTA_TCR = "DeltaTCR";
        public const string UPPER_LIMIT_POINT_ERROR = "UpperLimitPointError";
        public const string ELECTRODE_DIAMETER = "ElectrodeDiameter";
        public const string DATA_DIFFERENCE = "DataDifference";
        /// <summary>
        /// The value "RepeatabilityError" is shorter than the constant name, and it is not the same
        /// string as REPEATABILITY_TEST.
        /// </summary>
        public const string DATA_REPEATABILITYERROR = "RepeatabilityError";
        public const string THERMOSTATICBATH = "ThermostaticBath";
        public const string UNIFORMITY = "Uniformity";
        public const string AXIAL_UNIFORMITY = "AxialUniformity";
        public const string RADIAL_UNIFORMITY = "RadialUniformity";
        public const string REPEATABILITY_TEST = "RepeatabilityTest";
        public const string UNCERTAINTY_TEST = "UncertaintyTest";
        public const string PARASITIC_POTENTIAL = "ParasiticPotential";
        public const string CHANNEL_COLLECT_DIFFERENCE = "ChannelCollectDifference";
        /// <summary>
        /// The SPRT_ constants hold values without any prefix, such as "Annealing", so the stored
        /// codes do not show that grouping.
        /// </summary>
        public const string SPRT_ANNEALING = "Annealing";
        public const string SPRT_SELFHEATINGEFFECT = "SelfHeatingEffect";
        public const string SPRT_THERMALPOTENTIAL = "ThermalPotential";
        public const string SPRT_VOLATILITY = "Volatility";
        public const string SPACE_TEMPERATURE = "SpaceTemperature";
        public const string SPACE_HUMIDITY = "SpaceHumidity";
        /// <summary>
        /// Holds "Alternating", not a value with a "Space" prefix like the two constants before it.
        /// </summary>
        public const string SPACE_ALTERNATING = "Alternating";
        public const string OTHER_CHECK = "OtherCheck";
        public const string OXYGEN_PRESSURE_GAUGE = "OxygenPressureGauge";
        /// <summary>
        /// The value "TestIndicatorGauge" omits the word Pressure that appears in the constant
        /// name.
        /// </summary>
        public const string TEST_INDICATOR_PRESSURE_GAUGE = "TestIndicatorGauge";
        public const string DOUBLE_INDICATOR_PRESSURE_GAUGE = "DoubleIndicator";
        public const string INDICATOR_SMOTHNESS = "IndicatorSmothness";
        public const string ZERO_ERROR = "ZeroError";
        public const string TAPPED_CHANGES = "TappedChanges";
        public const string ELECTIC_CONTACT_READING_ERROR = "ElectricContactReadingError";
        /// <summary>
        /// This group of codes shares the blood pressure prefix in their names, but none of their
        /// values carries it; for example, "PulseRateError" is stored bare.
        /// </summary>
        public const string STATICBLOODPRESSURERANGE_CHECK = "StaticPressureRange";
        public const string BLOODPRESSURESIMULATOR_STATICPRESSUREERROR = "StaticPressureIndicationError";
        public const string BLOODPRESSURESIMULATOR_SIMULATEDBLOODPRESSURERANGE = "SimulateBloodPressureRange";
        public const string BLOODPRESSURESIMULATOR_BLOODPRESSUREREADINGSREPEATABILITY = "BloodPressureReadingsRepeatability";
        public const string BLOODPRESSURESIMULATOR_PULSERATEERROR = "PulseRateError";
        public const string BLOODPRESSURESIMULATOR_GASTIGHTNESS = "GasTightness";

        public const string NON_LINEAR = "NonLinear";
        public const string TIGHTNESS = "Tightness";
        public const string SAFETY_VALVE = "SafetyValve";
        public const string SENSITIVITY = "Sensitivity";
        public const string TUBECONNECTIVITY = "TubeConnectivity";
        public const string VIBRATION_DURABILITY = "VibrationDurability";
        /// <summary>
        /// The value "Airpressurechange" is mostly lower case, and because matching is
        /// case-sensitive, "AirPressureChange" would not match it.
        /// </summary>
        public const string AIR_PRESSURE_CHANGE = "Airpressurechange";

        public const string FUNCTION_CHECK = "FunctionCheck";
        public const string TEMPERATURE_INCREASING_RATE = "TemperatureIncreasingRate";
        public const string TEMPERATURE_DECREASING_RATE = "TemperatureDecreasingRate";
        public const string SENSOR_CHECK = "SensorCheck";
        public const string CALCULATION_CHECK = "CalculationCheck";
        public const string ADDITIONAL_CHECK = "AdditionalCheck";
    }
}
