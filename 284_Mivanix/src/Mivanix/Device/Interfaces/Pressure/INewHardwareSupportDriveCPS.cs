/*
 * Extends IDriveCPS with a bool query for whether CPS drive is supported.
 */
using Cal2.Device.Interfaces.Base;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface INewHardwareSupportDriveCPS : IDriveCPS
    {
        //新硬件,标准设备的型号或者对 应的版本是否支持CPS驱动
        bool GetIsSupportDriveCPS();
    }
}
