/*
 * A single call that returns the PressureRange the inner module currently controls over.
 */
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 用于1173 PRE作为控制设备时候模块切换到不同范围段后发送数据显示范围到上位机获取量程信息
    /// </summary>
    public interface IMultiControlModuleOrRange
    {
        PressureRange GetCurrentInnerModuleControlRange();
    }
}
