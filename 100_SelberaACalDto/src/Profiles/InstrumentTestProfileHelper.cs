using Selbera.ACal.Dto.Instruments;
using System;

namespace Selbera.ACal.Dto.Profiles
{
    /// <summary>
    /// Each member equals the InstrumentType of the same instrument, so values cast between the two
    /// enums. Each family's abstract entry is its first instrument code minus one. For example,
    /// Pressure_Instrument = 101 - 1 = 100.
    /// </summary>
    public enum InstrumentTestProfileType
    {
        Unknown = 0,

        //仪表通用设置
        #region 压力类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Pressure_Instrument = (Int32)InstrumentType.Pressure_DialPressureGauge - 1,

        Pressure_DialPressureGauge = (Int32)InstrumentType.Pressure_DialPressureGauge,

        Pressure_ElectricContactDialPressureGauge = (Int32)InstrumentType.Pressure_ElectricContactDialPressureGauge,

        Pressure_PreciseDialPressureGauge = (Int32)InstrumentType.Pressure_PreciseDialPressureGauge,

        Pressure_DigitalPressureGauge = (Int32)InstrumentType.Pressure_DigitalPressureGauge,

        Pressure_Transmitter = (Int32)InstrumentType.Pressure_PressureTransmitter,

        Pressure_Switch = (Int32)InstrumentType.Pressure_PressureSwitch,

        Pressure_Sensor = (Int32)InstrumentType.Pressure_PressureSensor,

        Pressure_Controller = (Int32)InstrumentType.Pressure_PressureController,

        Pressure_Sphygmomanometer = (Int32)InstrumentType.Pressure_Sphygmomanometer,

        Pressure_LocomotiveDialPressureGauge = (Int32)InstrumentType.Pressure_LocomotiveDialPressureGauge,

        Pressure_Regulator = (Int32)InstrumentType.Pressure_PressureRegulator,

        Pressure_AneroidBarometer = (Int32)InstrumentType.Pressure_AneroidBarometer,

        Pressure_DigitalBarometer = (Int32)InstrumentType.Pressure_DigitalBarometer,

        Pressure_IPConverter = (Int32)InstrumentType.Pressure_IPConverter,
        #endregion

        #region 温度类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Temperature_Instrument = (Int32)InstrumentType.Temperature_NobleMetalTC - 1,

        Temperature_NobleMetalTC = (Int32)InstrumentType.Temperature_NobleMetalTC,

        Temperature_CheapMetalTC = (Int32)InstrumentType.Temperature_CheapMetalTC,

        Temperature_TC = (Int32)InstrumentType.Temperature_TC,

        Temperature_RTD = (Int32)InstrumentType.Temperature_RTD,

        Temperature_NobleMetalSTDS = (Int32)InstrumentType.Temperature_NobleMetalSTDS,

        Temperarure_Thermistor = (Int32)InstrumentType.Temperarure_Thermistor,

        Temperarure_SPRT = (Int32)InstrumentType.Temperarure_SPRT,

        Temperarure_GlassLiquidThermometer = (Int32)InstrumentType.Temperarure_GlassLiquidThermometer,

        Temperarure_PressureFilledThermometer = (Int32)InstrumentType.Temperarure_PressureFilledThermometer,

        Temperarure_BimetalThermometer = (Int32)InstrumentType.Temperarure_BimetalThermometer,

        Temperarure_SurfaceThermometer = (Int32)InstrumentType.Temperarure_SurfaceThermometer,

        Temperarure_DigitalThermometer = (Int32)InstrumentType.Temperarure_DigitalThermometer,

        Temperarure_GlassBodyThermometer = (Int32)InstrumentType.Temperarure_GlassBodyThermometer,

        Temperarure_TransformerWindingThermometer = (Int32)InstrumentType.Temperarure_TransformerWindingThermometer,

        Temperarure_InfraredThermometer = (Int32)InstrumentType.Temperarure_InfraredThermometer,

        Temperarure_MedicalElectronicThermometer = (Int32)InstrumentType.Temperarure_MedicalElectronicThermometer,


        Temperarure_Indicator = (Int32)InstrumentType.Temperarure_Indicator,

        Temperarure_Transmitter = (Int32)InstrumentType.Temperarure_Transmitter,

        Temperarure_Switches = (Int32)InstrumentType.Temperarure_Switches,


        Temperarure_ThermostaticBath = (Int32)InstrumentType.Temperarure_ThermostaticBath,

        Temperarure_CalibrationFurnace = (Int32)InstrumentType.Temperarure_CalibrationFurnace,

        Temperarure_MultiplexChannelSwitch = (Int32)InstrumentType.Temperarure_MultiplexChannelSwitch,

        #endregion

        #region 温湿度场类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        TemperatureFiled_Instrument = (Int32)InstrumentType.TemperatureFiled_EnvironmentalTestEquipment - 1,

        TemperatureFiled_EnvironmentalTestEquipment = (Int32)InstrumentType.TemperatureFiled_EnvironmentalTestEquipment,

        TemperatureFiled_HeatingTreatmentFurnace = (Int32)InstrumentType.TemperatureFiled_HeatingTreatmentFurnace,

        #endregion

        #region 温湿度类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Thermohygrometer_Instrument = (Int32)InstrumentType.Thermohygrometer_Digital - 1,

        /// <summary>
        /// Thermohygrometer_Transmitter (603) has no profile, so casting that InstrumentType gives
        /// an undefined member.
        /// </summary>
        Thermohygrometer_Digital = (Int32)InstrumentType.Thermohygrometer_Digital,

        Thermohygrometer_Mechanical = (Int32)InstrumentType.Thermohygrometer_Mechanical,

        #endregion

        #region 工艺仪表温度

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_TemperatureInstrument = (Int32)InstrumentType.Process_TemperatureIndicator - 1,

        /// <summary>
        /// 工艺仪表温度-数显仪表
        /// </summary>
        Process_TemperatureIndicator = (Int32)InstrumentType.Process_TemperatureIndicator,

        /// <summary>
        /// 工艺仪表温度-变送器
        /// </summary>
        Process_TemperatureTransmitter = (Int32)InstrumentType.Process_TemperatureTransmitter,

        /// <summary>
        /// 工艺仪表温度-温度开关
        /// </summary>
        Process_TemperatureSwitch = (Int32)InstrumentType.Process_TemperatureSwitch,


        /// <summary>
        /// 工艺仪表温度-带声光报警记录仪
        /// </summary>
        Process_CircuitDetector = (Int32)InstrumentType.Process_CircuitDetector,
        /// <summary>
        /// 工艺仪表温度-记录仪
        /// </summary>
        Process_MeasurementRecorder = (Int32)InstrumentType.Process_MeasurementRecorder,
        /// <summary>
        /// 工艺仪表温度-温度显示仪
        /// </summary>
        Process_TemperatureDisplay = (Int32)InstrumentType.Process_TemperatureDisplay,


        /// <summary>
        /// 工艺仪表温度-动圈直接指示/静态记录仪
        /// </summary>
        Process_MovingCoilIndicator = (Int32)InstrumentType.Process_MovingCoilIndicator,
        /// <summary>
        /// 工艺仪表温度-模拟显示仪表
        /// </summary>
        Process_AnalogIndicator = (Int32)InstrumentType.Process_AnalogIndicator,
        #endregion

        #region 工艺仪表流量

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_FlowInstrument = (Int32)InstrumentType.Process_DeltaPressureFlowmeter - 1,

        /// <summary>
        /// 工艺仪表流量-差压式流量计
        /// </summary>
        Process_DeltaPressureFlowmeter = (Int32)InstrumentType.Process_DeltaPressureFlowmeter,
        /// <summary>
        /// 工艺仪表流量-瞬时流量计
        /// </summary>
        Process_InstantaneousFlowmeter = (Int32)InstrumentType.Process_InstantaneousFlowmeter,
        /// <summary>
        /// 工艺仪表流量-流量累积仪
        /// </summary>
        Process_FlowVolumeTotalizer = (Int32)InstrumentType.Process_FlowVolumeTotalizer,
        /// <summary>
        /// 工艺仪表流量-转子/涡街流量计
        /// </summary>
        Process_TachometersVortexMeter = (Int32)InstrumentType.Process_TachometersVortexMeter,

        #endregion

        #region 工艺仪表回路类

        /// <summary>
        /// 仪表抽象类,不具体显示
        /// </summary>
        Process_LoopInstrument = (Int32)InstrumentType.Process_LoopIndicator - 1,

        /// <summary>
        /// 工艺仪表回路-数显仪
        /// </summary>
        Process_LoopIndicator = (Int32)InstrumentType.Process_LoopIndicator,
        /// <summary>
        /// 工艺仪表回路-信号隔离/转换器
        /// </summary>
        Process_SignalIsolatorConverter = (Int32)InstrumentType.Process_SignalIsolatorConverter,
        /// <summary>
        /// 工艺仪表回路-传感器/变送器
        /// </summary>
        Process_SensorsTransmitter = (Int32)InstrumentType.Process_SensorsTransmitter,
        /// <summary>
        /// 工艺仪表回路-限位开关/报警器
        /// </summary>
        Process_LimitSwitchesAlarm = (Int32)InstrumentType.Process_LimitSwitchesAlarm,


        #endregion
    }

    /// <summary>
    /// 开关设定值状态
    /// </summary>
    public enum SwitchSettingState
    {
        /// <summary>
        /// Members take the implicit values 0 and 1, so reordering them changes stored values.
        /// </summary>
        AlwaysOpenState,
        AlwaysCloseState
    }

}
