/*
 * Drives and reads back the pressure-switch pilot lamps as a list of on/off flags, with a single
 * call that turns every lamp off.
 */
using System.Collections.Generic;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface ITestPressureSwitchOfLampState
    {
        /// <summary>
        /// 用PJB板控制压力开关的指示灯
        /// </summary>
        bool SetPilotLampState(List<bool> lampStatesList);


        /// <summary>
        /// 获取PJB板的指示灯状态
        /// </summary>
        List<bool> GetPilotLampState();

        bool TurnOffAllPilotLamps();
    }
}
