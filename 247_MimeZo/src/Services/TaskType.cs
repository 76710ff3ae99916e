/*
 * Enumerates the instrument kinds a LIMS task can concern, giving each a fixed numeric code. The
 * members form pressure, temperature and humidity groups whose codes are set explicitly rather
 * than by position.
 */
namespace MimeZo.Services
{
    public enum TaskType
    {
        /// <summary>
        /// Zero is the default for an unset TaskType field, so such a field reads as Unknown.
        /// Casting an integer that matches no member gives a nameless value, not Unknown.
        /// </summary>
        Unknown = 0,
        Pressure_DialPressureGauge = 100100,
        Pressure_ElectricContactDialPressureGauge = 100105,
        Pressure_PreciseDialPressureGauge = 100110,
        Pressure_DigitalPressureGauge = 100200,
        Pressure_PressureTransmitter = 100300,
        Pressure_PressureSwitch = 100400,
        Pressure_PressureSensor = 100600,
        Pressure_PressureController = 100700,
        Pressure_Sphygmomanometer = 100800,
        /// <summary>
        /// Declaration order is not numeric order: this member's 1001000 comes before
        /// Pressure_PressureRegulator's 100900. Code that sorts or compares task types must use the
        /// numeric values, not the position in this list.
        /// </summary>
        Pressure_LocomotiveDialPressureGauge = 1001000,
        Pressure_PressureRegulator = 100900,
        Pressure_AneroidBarometer = 1001200,
        Pressure_DigitalBarometer = 1001210,
        Pressure_IPConverter = 1001100,
        Pressure_AtmosphericPressureSensor = 1001400,

        /// <summary>
        /// All temperature codes fall between 200000 and 290020.
        /// </summary>
        Temperature_NobleMetalTC = 200000,
        Temperature_CheapMetalTC = 200100,
        Temperature_RTD = 200200,
        Temperature_NobleMetalSTDS = 200300,
        Temperarure_Thermistor = 200400,
        Temperarure_SPRT = 200500,
        Temperarure_GlassLiquidThermometer = 210000,
        Temperarure_PressureFilledThermometer = 210010,
        Temperarure_BimetalThermometer = 210020,
        Temperarure_DigitalThermometer = 210040,
        Temperarure_GlassBodyThermometer = 210050,
        Temperarure_TransformerWindingThermometer = 210060,
        Temperarure_InfraredThermometer = 210070,
        Temperarure_MedicalElectronicThermometer = 210080,
        Temperarure_Indicator = 220000,
        Temperarure_Transmitter = 220010,
        Temperarure_Switches = 220020,
        Temperarure_ThermostaticBath = 290000,
        Temperarure_CalibrationFurnace = 290010,
        Temperarure_MultiplexChannelSwitch = 290020,

        /// <summary>
        /// All humidity codes fall between 600010 and 600100.
        /// </summary>
        Humidity_Digital = 600010,
        Humidity_Mechanical = 600020,
        Humidity_Transmitter = 600030,
        Humidity_Sensor = 600040,
        Humidity_DewPointmeter = 600100,
    }
}
