using Cal2.Wpf.ModuleBase;

namespace Cal2.DomainModel
{
    /// <summary>
    /// The loop instrument types by their Chinese names (the values of UUTTypeConstant).
    /// </summary>
    public enum 过程控制仪表
    {
        输出限位开关型操作器 = UUTTypeConstant.PRO_LOOP_LIMITSWITCH,
        输入电流信号仪表 = UUTTypeConstant.PRO_LOOP_INDICATOR,
        电流变送器 = UUTTypeConstant.PRO_LOOP_TRANSMITTER,
        电流信号隔离配线器 = UUTTypeConstant.PRO_LOOP_SIGNAILSOLATOR,
    }
}
