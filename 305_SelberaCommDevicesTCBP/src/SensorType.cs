/*
 * Sensor kinds with explicit, non-contiguous numbers that restart near 10 and 20, so values are
 * not usable as indexes.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    public enum SensorType
    {
        /// <summary>
        /// Unkown is the zero default and the only member without an EnumDescription.
        /// </summary>
        Unkown = 0,
        [EnumDescription("Temperature_Sensor_NTC")]
        NTCSensor = 1,
        [EnumDescription("Temperature_Sensor_RTDCVD")]
        RTDCVDSensor = 2,
        [EnumDescription("Temperature_Sensor_SPRT")]
        SPRTSensor = 3,
        [EnumDescription("Temperature_Sensor_TC")]
        TC = 4,
        [EnumDescription("Temperature_Sensor_ITS_SR5")]
        ITS_SR5Sensor = 5,
        /// <summary>
        /// Numbering jumps from 5 to 10; casting 6 through 9 gives no named member.
        /// </summary>
        [EnumDescription("Temperature_Sensor_RTD")]
        RTDSensor = 10,
        [EnumDescription("Temperature_Sensor_NTC_Steinhart-Hart1")]
        NTC_SH1Sensor = 11,
        [EnumDescription("Temperature_Sensor_NTC_Steinhart-Hart2")]
        NTC_SH2Sensor = 12,
        [EnumDescription("Temperature_Sensor_PTC")]
        PTCSensor = 20
    }
}
