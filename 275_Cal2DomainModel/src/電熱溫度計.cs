using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The RTD, thermocouple and process temperature switch/controller types by their Chinese names (the values of UUTTypeConstant).
    /// </summary>
    public enum 電熱溫度計
    {
        測溫電阻溫度指示調節儀 = UUTTypeConstant.PRO_RTD_INDICATOR,
        测温电阻传感器温度变送器 = UUTTypeConstant.PRO_RTD_TRANSMITTER,
        测温电阻传感器温度开关 = UUTTypeConstant.PRO_RTD_SWITCH,
        热电偶温度指示调节仪 = UUTTypeConstant.PRO_TC_INDICATOR,
        热电偶传感器温度变送器 = UUTTypeConstant.PRO_TC_TRANSMITTER,
        热电偶传感器温度开关 = UUTTypeConstant.PRO_TC_SWITCH,
        温度开关 = UUTTypeConstant.PRO_TEMPERATURE_SWITCH,
        温度控制器 = UUTTypeConstant.PRO_TEMPERATURE_CONTROLLER,
    }
}
