/*
 * Lists a controller's switchable control modules, reads the current one, and selects a module
 * with a bool result.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 多范围切换型源具有多个范围段功能
    /// </summary>
    public interface IManualSwitchControlPressureModule
    {
        SwitchableControlModuleInfo GetCurrentControlModuleInfo();
        List<SwitchableControlModuleInfo> GetControllerControlModulesInfo();
        bool SetControllerControlModule(SwitchableControlModuleInfo module);
    }
}
