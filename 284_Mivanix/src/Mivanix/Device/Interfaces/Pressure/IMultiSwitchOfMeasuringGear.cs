/*
 * A read-only flag says whether measuring gears must be set. SetMeasuringGear applies a whole list
 * of MeasuringGearConfig at once and returns a bool.
 */
using System.Collections.Generic;
using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IMultiSwitchOfMeasuringGear
    {
        /// <summary>
        /// 设备是否需要设置测量档位
        /// </summary>
        bool IsNeedSetMeasuringGear { get;}
        /// <summary>
        /// 设置测量档位
        /// </summary>
        /// <param name="MeasuringGearConfigs">测量档位</param>
        bool SetMeasuringGear(List<MeasuringGearConfig> MeasuringGearConfigs);
    }
}
