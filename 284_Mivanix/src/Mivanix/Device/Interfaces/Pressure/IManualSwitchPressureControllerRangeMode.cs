/*
 * Lists the switchable range modes, reads the current one, and sets a new one with a bool result.
 */
using System.Collections.Generic;
using Cal2.MetrologyBase;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 可设置的量程范围
    /// </summary>
    public interface IManualSwitchPressureControllerRangeMode
    {
        List<SwitchablePressureRangeMode> GetRangeModeList();
        SwitchablePressureRangeMode GetCurrentRangeMode();
        bool SetCurrentRangeMode(SwitchablePressureRangeMode rangeMode);
    }
}
