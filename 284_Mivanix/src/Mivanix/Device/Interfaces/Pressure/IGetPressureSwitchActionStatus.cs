/*
 * Reads the current SwitchValue and clears the switch status, reporting success as a bool.
 */
using Cal2.MetrologyBase.Electricity;

namespace Cal2.Device.Interfaces.Pressure
{
    /// <summary>
    /// 用于在0-Pressure模件查找自动开关的情况下，实时获取自动开关状态，监控开关器的情况,多
    /// </summary>
    public interface IGetPressureSwitchActionStatus
    {
        SwitchValue GetSwitchValue();
        bool ClearSwitchStatus();
    }
}
