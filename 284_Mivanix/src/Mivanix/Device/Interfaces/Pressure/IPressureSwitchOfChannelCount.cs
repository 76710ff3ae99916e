/*
 * Exposes a channel count, whether that count is fetched automatically, and the channels as a list
 * of DataAcquisitionChannelInfo.
 */
using System.Collections.Generic;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Pressure
{
    public interface IPressureSwitchOfChannelCount
    {
        int ChannelCount { get; }
        bool IsAutoGetChannelCount { get; }
        List<DataAcquisitionChannelInfo> Channels { get; }

    }
}
