using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The temperature-process instrument types by their Chinese names (the values of UUTTypeConstant, matched through the profile editor the helper names for each).
    /// </summary>
    public enum 电工仪器仪表
    {
        数字指示仪 = UUTTypeConstant.PRO_TRANSMITTER,
        显示仪 = UUTTypeConstant.PRO_DIGITAL_INDICATOR,
        示流检测器示 = UUTTypeConstant.PRO_TEMPERATURECIRCUITDETECTOR,
        测量记录器 = UUTTypeConstant.PRO_MEASUREMENTRECORDER,
        显示单元 = UUTTypeConstant.PRO_TEMPERATURE_DISPLAY,
        电接点动圈仪表 = UUTTypeConstant.PRO_MOVINGCOIL_INDIATOR,
        动圈显示仪表 = UUTTypeConstant.PRO_ANALOGUE_INDICATOR,
    }
}
