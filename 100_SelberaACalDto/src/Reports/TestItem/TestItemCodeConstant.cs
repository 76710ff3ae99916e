using System;

namespace Selbera.ACal.Dto.Reports.TestItem
{
    /// <summary>
    /// Item codes as constants. Their values are compiled into referencing assemblies, so changing
    /// a value needs those assemblies rebuilt. Stored string values also stop matching.
    /// </summary>
    [Serializable]
    public class TestItemCodeConstant
    {
        /// <summary>
        /// 外观检查
        /// </summary>
        public const string APPEARANCE_CHECK = "AppearanceCheck";
        /// <summary>
        /// 示值误差
        /// </summary>
        public const string READING_ERROR = "ReadingError";
        /// <summary>
        /// 回程误差
        /// </summary>
        public const string HYSTERESIS_ERROR = "HysteresisError";
        /// <summary>
        /// 设定点偏差
        /// </summary>
        public const string SET_POINT_DEVIATION = "SetPointDeviation";
        /// <summary>
        /// 温度开关设定点差值
        /// </summary>
        public const string DIFFERENTIAL_GAP = "DifferentialGap";
        /// <summary>
        /// 温度开关设定点的重复性
        /// </summary>
        public const string SWITCH_REPEATABILITY_ERROR = "SwitchRepeatabilityError";
        /// <summary>
        /// 热模拟误差
        /// </summary>
        public const string THERMAL_SIMULATION_ERROR = "ThermalSimulationError";
        /// <summary>
        /// 时间常数
        /// </summary>
        public const string TIME_CONSTANT = "TimeConstant";
        /// <summary>
        /// 角度调整误差
        /// </summary>
        public const string ANGUL_ARADJUSTMENT_ERROR = "AngularAdjustmentError";
        /// <summary>
        /// 热稳定性恢复
        /// </summary>
        public const string THERMAL_STABILITY = "ThermalStability";
        /// <summary>
        /// 时基
        /// </summary>
        public const string STABILITY = "Stability";
        /// <summary>
        /// 外壳绝缘电阻
        /// </summary>
        public const string INSULATION_RESISTANCE = "InsulationResistance";
        /// <summary>
        /// 外壳绝缘电阻(十万以上)
        /// </summary>
        public const string INSULATION_RESISTANCE_HIGH = "InsulationResistance_High";
        /// <summary>
        /// 外壳绝缘强度
        /// </summary>
        public const string INSULATION_STRENGTH = "InsulationStrength";
        /// <summary>
        /// 线性度
        /// </summary>
        public const string LINEARITY = "Linearity";

        /// <summary>
        /// Code string stored as is. Other entries keep their own casing and spelling in the value,
        /// which must be kept as written.
        /// </summary>
        public const string DELTA_TCR = "DeltaTCR";
        /// <summary>
        /// 电阻体上限温度(热阻型温度计示值误差)
        /// </summary>
        public const string UPPER_LIMIT_POINT_ERROR = "UpperLimitPointError";
        /// <summary>
        /// 电极直径
        /// </summary>
        public const string ELECTRODE_DIAMETER = "ElectrodeDiameter";

        /// <summary>
        /// 通道读数差
        /// </summary>
        public const string DATA_DIFFERENCE = "DataDifference";
        /// <summary>
        /// 重复性误差
        /// </summary>
        public const string DATA_REPEATABILITYERROR = "RepeatabilityError";

        /// <summary>
        /// 热稳定性与均匀性恒温槽
        /// </summary>
        public const string THERMOSTATICBATH = "ThermostaticBath";
        /// <summary>
        /// 热稳定性恒温槽
        /// </summary>
        public const string UNIFORMITY = "Uniformity";
        /// <summary>
        /// 均匀性恒温槽Z向
        /// </summary>
        public const string AXIAL_UNIFORMITY = "AxialUniformity";
        /// <summary>
        /// 均匀性恒温槽XY向
        /// </summary>
        public const string RADIAL_UNIFORMITY = "RadialUniformity";
        /// <summary>
        /// 稳定性测试
        /// </summary>
        public const string REPEATABILITY_TEST = "RepeatabilityTest";
        /// <summary>
        /// 准确度测试
        /// </summary>
        public const string UNCERTAINTY_TEST = "UncertaintyTest";
        /// <summary>
        /// 残余电动势
        /// </summary>
        public const string PARASITIC_POTENTIAL = "ParasiticPotential";
        /// <summary>
        /// 通道间差异
        /// </summary>
        public const string CHANNEL_COLLECT_DIFFERENCE = "ChannelCollectDifference";
        /// <summary>
        /// 总阻值变化(退火)
        /// </summary>
        public const string SPRT_ANNEALING = "Annealing";

        /// <summary>
        /// 自加热效应
        /// </summary>
        public const string SPRT_SELFHEATINGEFFECT = "SelfHeatingEffect";
        /// <summary>
        /// 热电动势
        /// </summary>
        public const string SPRT_THERMALPOTENTIAL = "ThermalPotential";
        /// <summary>
        /// 挥发性杂质
        /// </summary>
        public const string SPRT_VOLATILITY = "Volatility";
        /// <summary>
        /// 空间温度均匀性
        /// </summary>
        public const string SPACE_TEMPERATURE = "SpaceTemperature";

        /// <summary>
        /// 空间湿度均匀性
        /// </summary>
        public const string SPACE_HUMIDITY = "SpaceHumidity";

        /// <summary>
        /// The value "Alternating" has no SPACE prefix, unlike the neighbouring codes.
        /// </summary>
        public const string SPACE_ALTERNATING = "Alternating";
        /// <summary>
        /// 其它检查
        /// </summary>
        public const string OTHER_CHECK = "OtherCheck";

        ///氧气压力表，油膜点燃试验，通水试验
        public const string OXYGEN_PRESSURE_GAUGE = "OxygenPressureGauge";

        /// <summary>
        /// 测量准确度，回程误差，轻敲位移
        /// </summary>
        public const string TEST_INDICATOR_PRESSURE_GAUGE = "TestIndicatorGauge";

        /// <summary>
        /// 标记点叠合误差，标记点示值误差，回程误差，轻敲位移
        /// </summary>
        public const string DOUBLE_INDICATOR_PRESSURE_GAUGE = "DoubleIndicator";
        /// <summary>
        /// 指针平稳性测试
        /// </summary>
        public const string INDICATOR_SMOTHNESS = "IndicatorSmothness";

        /// <summary>
        /// 零位误差
        /// </summary>
        public const string ZERO_ERROR = "ZeroError";

        /// <summary>
        /// 接点改变次数
        /// </summary>
        public const string TAPPED_CHANGES = "TappedChanges";

        /// <summary>
        /// 电接点
        /// </summary>
        public const string ELECTIC_CONTACT_READING_ERROR = "ElectricContactReadingError";

        /// <summary>
        /// 静态血压测量范围检查
        /// </summary>
        public const string STATICBLOODPRESSURERANGE_CHECK = "StaticPressureRange";

        /// <summary>
        ///  静态血压示值误差
        /// </summary>
        public const string BLOODPRESSURESIMULATOR_STATICPRESSUREERROR = "StaticPressureIndicationError";
        /// <summary>
        ///  模拟血压测量范围
        /// </summary>
        public const string BLOODPRESSURESIMULATOR_SIMULATEDBLOODPRESSURERANGE = "SimulateBloodPressureRange";
        /// <summary>
        ///  血压测量读数重复性
        /// </summary>
        public const string BLOODPRESSURESIMULATOR_BLOODPRESSUREREADINGSREPEATABILITY = "BloodPressureReadingsRepeatability";
        /// <summary>
        ///  脉率示值误差
        /// </summary>
        public const string BLOODPRESSURESIMULATOR_PULSERATEERROR = "PulseRateError";
        /// <summary>
        ///  气密性
        /// </summary>
        public const string BLOODPRESSURESIMULATOR_GASTIGHTNESS = "GasTightness";
        /// <summary>
        ///  非线性
        /// </summary>
        public const string NON_LINEAR = "NonLinear";

        /// <summary>
        /// 密封性能
        /// </summary>
        public const string TIGHTNESS = "Tightness";
        /// <summary>
        /// 安全阀
        /// </summary>
        public const string SAFETY_VALVE = "SafetyValve";
        /// <summary>
        /// 灵敏度
        /// </summary>
        public const string SENSITIVITY = "Sensitivity";
        /// <summary>
        /// 管路密封
        /// </summary>
        public const string TUBECONNECTIVITY = "TubeConnectivity";
        /// <summary>
        /// 振动耐久性
        /// </summary>
        public const string VIBRATION_DURABILITY = "VibrationDurability";
        /// <summary>
        /// 大气压变化率
        /// </summary>
        public const string AIR_PRESSURE_CHANGE = "Airpressurechange";
        /// <summary>
        /// 功能检查
        /// </summary>
        public const string FUNCTION_CHECK = "FunctionCheck";

        /// <summary>
        /// Code strings without descriptions. Their values still must stay unchanged.
        /// </summary>
        public const string TEMPERATURE_INCREASING_RATE = "TemperatureIncreasingRate";

        public const string TEMPERATURE_DECREASING_RATE = "TemperatureDecreasingRate";
        /// <summary>
        /// 传感器检查
        /// </summary>
        public const string SENSOR_CHECK = "SensorCheck";

        /// <summary>
        /// Code strings without descriptions. Their values must stay unchanged as well.
        /// </summary>
        public const string CALCULATION_CHECK = "CalculationCheck";

        public const string ADDITIONAL_CHECK = "AdditionalCheck";
    }
}
