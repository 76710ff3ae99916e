/*
 * Applies a list of channel infos as a device's channel profile, with an isCloseOtherChannel
 * option and a read-only device-lock flag.
 */
using System.Collections.Generic;

using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface ISetDataAcquisitionChannelProfile
    {
        bool SetChannelProfile(List<DataAcquisitionChannelInfoBase> boardProfile, bool isCloseOtherChannel);

        /// <summary>
        /// 指示设置配置时是否需要锁定A23
        /// </summary>
        bool IsNeedLockDevice { get; }
    }
}
