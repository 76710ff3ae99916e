/*
 * Defines the test-profile identifiers used to pick per-instrument settings, plus a two-state
 * switch setting. Profile members take their numbers straight from InstrumentType, so a value cast
 * from InstrumentType to InstrumentTestProfileType lands on the same-numbered member wherever one
 * exists. Each region also opens with an abstract placeholder numbered one below the first
 * InstrumentType of its group, which gives every family a parent identifier that no concrete
 * instrument uses. If the first InstrumentType of a group is renumbered, its placeholder moves
 * with it.
 */
using Selbera.ACal.Dto.Instruments;
using System;

namespace Selbera.ACal.Dto.Profiles
{
    /// <summary>
    /// The underlying type is int. Members are written in terms of InstrumentType values, so their
    /// numbers are fixed by that enum and are not listed here.
    /// </summary>
    public enum InstrumentTestProfileType
    {
        /// <summary>
        /// Unknown = 0 matches InstrumentType.Unknown, so the default value of either enum means
        /// the same thing after a cast.
        /// </summary>
        Unknown = 0,

        //仪表通用设置
        #region 压力类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Pressure_Instrument = InstrumentType.Pressure_DialPressureGauge - 1,

        /// <summary>
        /// The placeholder above is 101 - 1 = 100, so it sits just below this first pressure member
        /// and above Unknown.
        /// </summary>
        Pressure_DialPressureGauge = InstrumentType.Pressure_DialPressureGauge,

        Pressure_ElectricContactDialPressureGauge = InstrumentType.Pressure_ElectricContactDialPressureGauge,

        Pressure_PreciseDialPressureGauge = InstrumentType.Pressure_PreciseDialPressureGauge,

        Pressure_DigitalPressureGauge = InstrumentType.Pressure_DigitalPressureGauge,

        Pressure_Transmitter = InstrumentType.Pressure_PressureTransmitter,

        Pressure_Switch = InstrumentType.Pressure_PressureSwitch,

        Pressure_Sensor = InstrumentType.Pressure_PressureSensor,

        Pressure_Controller = InstrumentType.Pressure_PressureController,

        Pressure_Sphygmomanometer = InstrumentType.Pressure_Sphygmomanometer,

        Pressure_LocomotiveDialPressureGauge = InstrumentType.Pressure_LocomotiveDialPressureGauge,

        Pressure_Regulator = InstrumentType.Pressure_PressureRegulator,

        Pressure_AneroidBarometer = InstrumentType.Pressure_AneroidBarometer,

        Pressure_DigitalBarometer = InstrumentType.Pressure_DigitalBarometer,

        Pressure_IPConverter = InstrumentType.Pressure_IPConverter,
        #endregion

        #region 温度类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Temperature_Instrument = InstrumentType.Temperature_NobleMetalTC - 1,

        /// <summary>
        /// The temperature placeholder is 201 - 1 = 200, one below this member.
        /// </summary>
        Temperature_NobleMetalTC = InstrumentType.Temperature_NobleMetalTC,

        Temperature_CheapMetalTC = InstrumentType.Temperature_CheapMetalTC,

        Temperature_TC = InstrumentType.Temperature_TC,

        Temperature_RTD = InstrumentType.Temperature_RTD,

        Temperature_NobleMetalSTDS = InstrumentType.Temperature_NobleMetalSTDS,

        Temperarure_Thermistor = InstrumentType.Temperarure_Thermistor,

        Temperarure_SPRT = InstrumentType.Temperarure_SPRT,

        /// <summary>
        /// The glass liquid thermometer continues at 208, directly after the SPRT at 207, so the
        /// members in this region run contiguously from 201 to 222.
        /// </summary>
        Temperarure_GlassLiquidThermometer = InstrumentType.Temperarure_GlassLiquidThermometer,

        Temperarure_PressureFilledThermometer = InstrumentType.Temperarure_PressureFilledThermometer,

        Temperarure_BimetalThermometer = InstrumentType.Temperarure_BimetalThermometer,

        Temperarure_SurfaceThermometer = InstrumentType.Temperarure_SurfaceThermometer,

        Temperarure_DigitalThermometer = InstrumentType.Temperarure_DigitalThermometer,

        Temperarure_GlassBodyThermometer = InstrumentType.Temperarure_GlassBodyThermometer,

        Temperarure_TransformerWindingThermometer = InstrumentType.Temperarure_TransformerWindingThermometer,

        Temperarure_InfraredThermometer = InstrumentType.Temperarure_InfraredThermometer,

        Temperarure_MedicalElectronicThermometer = InstrumentType.Temperarure_MedicalElectronicThermometer,


        /// <summary>
        /// The indicator, transmitter and switch profiles mirror InstrumentType values 217–219.
        /// </summary>
        Temperarure_Indicator = InstrumentType.Temperarure_Indicator,

        Temperarure_Transmitter = InstrumentType.Temperarure_Transmitter,

        Temperarure_Switches = InstrumentType.Temperarure_Switches,


        /// <summary>
        /// The bath, furnace and multiplexer profiles mirror InstrumentType values 220–222, the
        /// last in the temperature range.
        /// </summary>
        Temperarure_ThermostaticBath = InstrumentType.Temperarure_ThermostaticBath,

        Temperarure_CalibrationFurnace = InstrumentType.Temperarure_CalibrationFurnace,

        Temperarure_MultiplexChannelSwitch = InstrumentType.Temperarure_MultiplexChannelSwitch,

        #endregion

        #region 温湿度场类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        TemperatureFiled_Instrument = InstrumentType.TemperatureFiled_EnvironmentalTestEquipment - 1,

        /// <summary>
        /// The temperature-field placeholder is 501 - 1 = 500.
        /// </summary>
        TemperatureFiled_EnvironmentalTestEquipment = InstrumentType.TemperatureFiled_EnvironmentalTestEquipment,

        TemperatureFiled_HeatingTreatmentFurnace = InstrumentType.TemperatureFiled_HeatingTreatmentFurnace,

        #endregion

        #region 温湿度类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Thermohygrometer_Instrument = InstrumentType.Thermohygrometer_Digital - 1,

        /// <summary>
        /// The thermohygrometer placeholder is 601 - 1 = 600.
        /// </summary>
        Thermohygrometer_Digital = InstrumentType.Thermohygrometer_Digital,

        Thermohygrometer_Mechanical = InstrumentType.Thermohygrometer_Mechanical,

        #endregion

        #region 工艺仪表温度

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_TemperatureInstrument = InstrumentType.Process_TemperatureIndicator - 1,

        /// <summary>
        /// 工艺仪表温度-数显仪表
        /// </summary>
        Process_TemperatureIndicator = InstrumentType.Process_TemperatureIndicator,

        /// <summary>
        /// 工艺仪表温度-变送器
        /// </summary>
        Process_TemperatureTransmitter = InstrumentType.Process_TemperatureTransmitter,

        /// <summary>
        /// 工艺仪表温度-温度开关
        /// </summary>
        Process_TemperatureSwitch = InstrumentType.Process_TemperatureSwitch,


        /// <summary>
        /// 工艺仪表温度-带声光报警记录仪
        /// </summary>
        Process_CircuitDetector = InstrumentType.Process_CircuitDetector,
        /// <summary>
        /// 工艺仪表温度-记录仪
        /// </summary>
        Process_MeasurementRecorder = InstrumentType.Process_MeasurementRecorder,
        /// <summary>
        /// 工艺仪表温度-温度显示仪
        /// </summary>
        Process_TemperatureDisplay = InstrumentType.Process_TemperatureDisplay,


        /// <summary>
        /// 工艺仪表温度-动圈直接指示/静态记录仪
        /// </summary>
        Process_MovingCoilIndicator = InstrumentType.Process_MovingCoilIndicator,
        /// <summary>
        /// 工艺仪表温度-模拟显示仪表
        /// </summary>
        Process_AnalogIndicator = InstrumentType.Process_AnalogIndicator,
        #endregion

        #region 工艺仪表流量

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_FlowInstrument = InstrumentType.Process_DeltaPressureFlowmeter - 1,

        /// <summary>
        /// 工艺仪表流量-差压式流量计
        /// </summary>
        Process_DeltaPressureFlowmeter = InstrumentType.Process_DeltaPressureFlowmeter,
        /// <summary>
        /// 工艺仪表流量-瞬时流量计
        /// </summary>
        Process_InstantaneousFlowmeter = InstrumentType.Process_InstantaneousFlowmeter,
        /// <summary>
        /// 工艺仪表流量-流量累积仪
        /// </summary>
        Process_FlowVolumeTotalizer = InstrumentType.Process_FlowVolumeTotalizer,
        /// <summary>
        /// 工艺仪表流量-转子/涡街流量计
        /// </summary>
        Process_TachometersVortexMeter = InstrumentType.Process_TachometersVortexMeter,

        #endregion

        #region 工艺仪表回路类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_LoopInstrument = InstrumentType.Process_LoopIndicator - 1,

        /// <summary>
        /// 工艺仪表回路-数显仪
        /// </summary>
        Process_LoopIndicator = InstrumentType.Process_LoopIndicator,
        /// <summary>
        /// 工艺仪表回路-信号隔离/转换器
        /// </summary>
        Process_SignalIsolatorConverter = InstrumentType.Process_SignalIsolatorConverter,
        /// <summary>
        /// 工艺仪表回路-传感器/变送器
        /// </summary>
        Process_SensorsTransmitter = InstrumentType.Process_SensorsTransmitter,
        /// <summary>
        /// 工艺仪表回路-限位开关/报警器
        /// </summary>
        Process_LimitSwitchesAlarm = InstrumentType.Process_LimitSwitchesAlarm,


        #endregion
    }

    /// <summary>
    /// 开关设定值状态
    /// </summary>
    public enum SwitchSettingState
    {
        /// <summary>
        /// With no explicit numbers, the members take 0 and 1 in declaration order, and
        /// AlwaysOpenState is the default. Reordering them changes any stored numeric values.
        /// </summary>
        AlwaysOpenState,
        AlwaysCloseState
    }

}
