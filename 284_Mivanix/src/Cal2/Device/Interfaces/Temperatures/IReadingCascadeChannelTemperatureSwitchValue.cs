/*
 * Scans several standard channels together on linked switch modules. Callers set channel profiles,
 * start and stop the scan, and collect MultiSwitchCalibrationData for the standard channels
 * against the dut channels. CanSupportExtendedChannels is a capability flag.
 */
using System.Collections.Generic;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// 接口A13里面显示的是联动，并不是级联，经查询，级联应该是7760,那原来A13的级联应该都是联动
    /// 模块或者控制箱
    /// </summary>
    public interface IReadingCascadeChannelTemperatureSwitchValue
    {
        bool CanSupportExtendedChannels { get; }

        bool SetChannelsProfile(List<DataAcquisitionChannelInfo> channelsInfo);

        bool StartScanSwitchChannels(List<DataAcquisitionChannelInfo> channelsInfo);

        bool StopScanSwitchChannels();

        MultiSwitchCalibrationData GetChannelsSwitchData(List<DataAcquisitionChannelInfo> stdChannels, List<DataAcquisitionChannelInfoBase> dutChannels);
    }
}
