using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The instrument classes by their Chinese names, as the profile helper compares class IDs (the values of UUTClassificationConstant).
    /// </summary>
    public enum UUT_Types
    {
        压力表 = UUTClassificationConstant.PRESSURE_INSTRUMENTS,
        温度表 = UUTClassificationConstant.TEMPERATURE_INSTRUMENTS,
        电工仪器仪表 = UUTClassificationConstant.TEMPERATURE_PROCESS_INSTRUMENTS,
        流量计 = UUTClassificationConstant.FLOW_INSTRUMENTS,
        过程控制仪表 = UUTClassificationConstant.LOOP_INSTRUMENTS,
        温度现场检测 = UUTClassificationConstant.TEMP_FEILD_TEST,
        温湿度计 = UUTClassificationConstant.THERMOHYGROMETER_INSTRUMENTS,
    }
}
