/*
 * Defines the numeric codes for instrument kinds. Each named kind, apart from Unknown and
 * Standard_Instrument, also carries a second string code in a DescriptionAttribute. The numbers
 * cluster by family in hundreds: 100s pressure, 200s temperature, 400s process temperature with
 * 420s flow and 430s loop, 500s temperature field and 600s thermohygrometer.
 * InstrumentTestProfileType copies these numbers into its own members, so renumbering a member
 * here silently renumbers its profile counterpart. The Description strings follow their own scheme
 * and do not track the enum numbers, so converting between the two needs a lookup, not arithmetic.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace Selbera.ACal.Dto.Instruments
{
    /// <summary>
    /// The underlying type is int. Standard_Instrument = 1 sits outside every family range, so a
    /// range check on the hundreds digit does not classify it.
    /// </summary>
    public enum InstrumentType
    {
        /// <summary>
        /// Zero is the default value of any InstrumentType field, so an unset instrument reads as
        /// Unknown. It has no Description attribute.
        /// </summary>
        Unknown = 0,
        //压力仪表
        [Description("100100")]
        Pressure_DialPressureGauge = 101,
        [Description("100105")]
        Pressure_ElectricContactDialPressureGauge = 102,
        [Description("100110")]
        Pressure_PreciseDialPressureGauge = 103,
        [Description("100200")]
        Pressure_DigitalPressureGauge = 104,
        [Description("100300")]
        Pressure_PressureTransmitter = 105,
        [Description("100400")]
        Pressure_PressureSwitch = 106,
        [Description("100600")]
        Pressure_PressureSensor = 107,
        [Description("100700")]
        Pressure_PressureController = 108,
        [Description("100800")]
        Pressure_Sphygmomanometer = 109,
        /// <summary>
        /// Descriptions do not sort like the values. For example, 110 carries "1001000" while 111
        /// carries "100900", so ordering by value and ordering by description string give different
        /// sequences.
        /// </summary>
        [Description("1001000")]
        Pressure_LocomotiveDialPressureGauge = 110,
        [Description("100900")]
        Pressure_PressureRegulator = 111,
        [Description("1001200")]
        Pressure_AneroidBarometer = 112,
        [Description("1001210")]
        Pressure_DigitalBarometer = 113,
        [Description("1001100")]
        Pressure_IPConverter = 114,

        //温度仪表
        [Description("200000")]
        Temperature_NobleMetalTC = 201,
        [Description("200100")]
        Temperature_CheapMetalTC = 202,
        /// <summary>
        /// As a string, Temperature_TC's description (203) sorts between those of 201 and 202, not
        /// after 202.
        /// </summary>
        [Description("200088")]
        Temperature_TC = 203,
        [Description("200200")]
        Temperature_RTD = 204,
        [Description("200300")]
        Temperature_NobleMetalSTDS = 205,
        [Description("200400")]
        Temperarure_Thermistor = 206,
        [Description("200500")]
        Temperarure_SPRT = 207,

        /// <summary>
        /// The values run on consecutively from 207 to 208 while the Description prefix changes
        /// here. The numeric value alone therefore does not tell which Description block a member
        /// belongs to.
        /// </summary>
        [Description("210000")]
        Temperarure_GlassLiquidThermometer = 208,
        [Description("210010")]
        Temperarure_PressureFilledThermometer = 209,
        [Description("210020")]
        Temperarure_BimetalThermometer = 210,
        [Description("210030")]
        Temperarure_SurfaceThermometer = 211,
        [Description("210040")]
        Temperarure_DigitalThermometer = 212,
        [Description("210050")]
        Temperarure_GlassBodyThermometer = 213,
        [Description("210060")]
        Temperarure_TransformerWindingThermometer = 214,
        [Description("210070")]
        Temperarure_InfraredThermometer = 215,
        [Description("210080")]
        Temperarure_MedicalElectronicThermometer = 216,

        /// <summary>
        /// The indicator, transmitter and switch kinds continue at 217–219 under yet another
        /// Description prefix.
        /// </summary>
        [Description("220000")]
        Temperarure_Indicator = 217,
        [Description("220010")]
        Temperarure_Transmitter = 218,
        [Description("220020")]
        Temperarure_Switches = 219,

        [Description("290000")]
        Temperarure_ThermostaticBath = 220,
        [Description("290010")]
        Temperarure_CalibrationFurnace = 221,
        [Description("290020")]
        Temperarure_MultiplexChannelSwitch = 222,

        //温湿度场仪表
        [Description("500010")]
        TemperatureFiled_EnvironmentalTestEquipment = 501,
        [Description("500020")]
        TemperatureFiled_HeatingTreatmentFurnace = 502,

        //温湿度仪表
        [Description("600010")]
        Thermohygrometer_Digital = 601,
        [Description("600020")]
        Thermohygrometer_Mechanical = 602,
        [Description("600030")]
        Thermohygrometer_Transmitter = 603,

        //工艺仪表温度类
        [Description("400010")]
        Process_TemperatureIndicator = 401,
        /// <summary>
        /// The process-temperature group starts at 401, so InstrumentTestProfileType's placeholder
        /// for this group works out to 400.
        /// </summary>
        [Description("400020")]
        Process_TemperatureTransmitter = 402,
        [Description("400030")]
        Process_TemperatureSwitch = 403,
        [Description("400040")]
        Process_CircuitDetector = 404,
        [Description("400050")]
        Process_MeasurementRecorder = 405,
        [Description("400060")]
        Process_TemperatureDisplay = 406,
        [Description("400070")]
        Process_MovingCoilIndicator = 407,
        [Description("400080")]
        Process_AnalogIndicator = 408,

        //工艺仪表流量类
        [Description("320010")]
        Process_DeltaPressureFlowmeter = 421,
        /// <summary>
        /// The flow group starts at 421, leaving 409–420 unnamed. The profile enum's flow
        /// placeholder is 421 - 1 = 420, which therefore does not collide with a real kind.
        /// </summary>
        [Description("320020")]
        Process_InstantaneousFlowmeter = 422,
        [Description("320030")]
        Process_FlowVolumeTotalizer = 423,
        [Description("320040")]
        Process_TachometersVortexMeter = 424,

        //工艺仪表回路类
        [Description("330010")]
        Process_LoopIndicator = 431,
        /// <summary>
        /// The loop group starts at 431, giving the profile enum a loop placeholder of 430.
        /// </summary>
        [Description("330020")]
        Process_SignalIsolatorConverter = 432,
        [Description("330030")]
        Process_SensorsTransmitter = 433,
        [Description("330040")]
        Process_LimitSwitchesAlarm = 434,

        //标准仪器
        Standard_Instrument = 1
    }
}
