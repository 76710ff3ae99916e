/*
 * Exposes temperature-sensor details for the channels of a multiplexed device, along with a
 * read-write IsSetChannelProfile flag.
 */
using System.Collections.Generic;
using Cal2.Device.Base;

using Cal2.MetrologyBase.Temperatures;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IChannelTemperatureSensor
    {
        bool IsSetChannelProfile { get; set; }

        /// <summary>
        /// 从TemperatureMultiplexSwitchBoardBase里抽象出来的接口
        /// 根据设备的参数（模块参数，板卡参数，通道参数）获取该通道挂在的温度传感器的基本信息，
        /// 以新建该设备的温度探头
        /// </summary>
        List<TemperatureSensorInfo> GetTemperatureSensorInfo();
    }
}
