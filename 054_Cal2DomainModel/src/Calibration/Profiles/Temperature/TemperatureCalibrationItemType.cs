namespace Cal2.DomainModel.Calibration.Profiles.Temperature
{
    /// <summary>
    /// 温度校准项枚举
    /// </summary>
    public enum TemperatureCalibrationItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 指示值误差
        /// </summary>
        Indicator = 1,
        /// <summary>
        /// 切换误差
        /// </summary>
        Switch = 2,
        /// <summary>
        /// 电接点误差
        /// </summary>
        ElectricContact = 3,
        /// <summary>
        /// 热电偶（阻）热模拟件均匀性
        /// </summary>
        ThermalSimulation = 4,
        /// <summary>
        /// 恒温槽工作区温度均匀性
        /// </summary>
        ThermostaticBath = 5,
        /// <summary>
        /// 设备温场均匀性
        /// </summary>
        CalibrationFurnace = 6,
        /// <summary>
        /// 热电偶寄生电势
        /// </summary>
        ParasiticPotential = 7,
        /// <summary>
        /// 切换示值漂移
        /// </summary>
        ChannelCollectDifference = 8,
        /// <summary>
        /// 配电输出
        /// </summary>
        TeletransmissionSignal = 9,
        /// <summary>
        /// 示值误差（二）
        /// </summary>
        IndicatorOfLow = 10,
        /// <summary>General calibration item: every DUT takes a channel.</summary>
        General,
        /// <summary>Indication item collected in the normal way.</summary>
        Normal,
        /// <summary>Indication item collected directly, without slew-rate control.</summary>
        Direct,
        /// <summary>Measurement item (followed by a linearity verification when the profile has one).</summary>
        Measure,
        /// <summary>Linearity verification.</summary>
        LinearityVerify,
        /// <summary>Typical measurement.</summary>
        TypicalMeasurement,
        /// <summary>Interpolation item.</summary>
        Interpolation,
        /// <summary>Hysteresis (return difference).</summary>
        Hysteresis,
        /// <summary>Homologous point.</summary>
        HomologousPoint,
        /// <summary>Resistance item.</summary>
        Resistor,
        /// <summary>Resistance item with ascending and descending passes.</summary>
        ResistorAscendDescend,
        /// <summary>Resistance of the transmitting element, cold and hot.</summary>
        ResistanceTransmittalCoolAndHot,
        /// <summary>Transmitter output.</summary>
        Transmitter,
        /// <summary>HART transmitter.</summary>
        TransHART,
        /// <summary>Digital-to-analog switching.</summary>
        DigitToAnalogSwitch,
        /// <summary>Analog-to-digital switching.</summary>
        AnalogToDigitSwitch,
        /// <summary>Transformer winding thermometer with current transformer.</summary>
        TransformerWithCT,
        /// <summary>Indicator lamp check of a transformer winding thermometer.</summary>
        TransformerWindingThermometerIndicatorLampQuery,
        /// <summary>Temperature control.</summary>
        TemperatureControl,
        /// <summary>Temperature fluctuation.</summary>
        TemperatureFluctuationsAndUnit,
        /// <summary>Temperature and humidity metrology.</summary>
        THMetrology,
        /// <summary>Sensor zero and ice point check (no down-trip pass).</summary>
        SensorCheckTestItem,
        /// <summary>Offset calculation.</summary>
        OffsetCalculateTestItem,
        /// <summary>Multiple down-trip passes.</summary>
        MultiDownTripTestItem,
        /// <summary>Failure rate of the multiplexer scanning.</summary>
        MuxScanningFailureRateTestItem,
        /// <summary>Scanning rate of the multiplexer.</summary>
        MuxScanningRateTestItem,
        /// <summary>Qualitative response capability.</summary>
        QualitativeResponseCapability,
        /// <summary>Self-heating error.</summary>
        SelfHeatingErrorTest,
        /// <summary>Self-heating error of a metal resistance thermometer.</summary>
        SelfHeatingErrorTest_MRPT,
        /// <summary>Laboratory item.</summary>
        LaboratoryItem,
        /// <summary>Fixed-point calibration by collection.</summary>
        FixedPointCollectCalibration,
        /// <summary>Fixed-point comparison calibration.</summary>
        FixedPointComparisonCalibration,
        /// <summary>Fixed-point recalibration.</summary>
        FixedPointRecalibration,
        /// <summary>Calibration against the internal reference.</summary>
        InternalReferenceMode,
        /// <summary>Item of type D: readings estimated for UUTs that need estimation.</summary>
        D,
        /// <summary>Item of type Q1: the standard scanning box's output on channel 1, switched to channel 2.</summary>
        Q1,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        SwitchPoint,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        FixedPointJunction,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        TemperatureStability,
        /// <summary>Named by the calibrator module's task import (280).</summary>
        WellUniformity,
        /// <summary>Set points in degrees, as the P15 task import (233) takes them.</summary>
        Degree
    }
}
