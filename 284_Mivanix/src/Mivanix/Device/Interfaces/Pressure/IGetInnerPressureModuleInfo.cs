/*
 * A single call that returns module info for the device's inner pressure modules as a list.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 用来获取1023或者1173设备内部模块信息的接口
    /// </summary>
    public interface IGetInnerPressureModuleInfo
    {
        List<PressureModuleInfo> GetInnerPressureModuleInfo();
    }
}
