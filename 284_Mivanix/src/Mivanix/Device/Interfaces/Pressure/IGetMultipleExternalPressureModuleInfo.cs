/*
 * A single call that returns PressureModuleInfo for several external pressure modules as a list.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 获取标准设备支持的多个外接压力模块上对应的模块信息
    /// </summary>
    public interface IGetMultipleExternalPressureModuleInfo
    {
        List<PressureModuleInfo> GetMultipleExternalPressureModuleInfo();
    }
}
