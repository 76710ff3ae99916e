/*
 * Reads back a data-acquisition device's channel layout as DataAcquisitionBoardInfo entries,
 * alongside a read-only flag saying whether the layout is fixed. ISetDataAcquisitionChannelProfile
 * covers writing a layout.
 */
using System.Collections.Generic;
using Cal2.Device.Base;
using Cal2.Device.Base.TemperatureMultipexSwitch;

namespace Cal2.Device.Interfaces.Temperatures
{
    public interface IGetDataAcquisitionChannelProfile
    {
        /// <summary>
        /// 技术指标，表示数采的通道能否动态设置
        /// </summary>
        bool FixedChannelProfile { get; }

        /// <summary>
        /// 从TemperatureMultiplexSwitchBoardBase里抽象出来的接口
        /// 根据温度数据采集设备的型号，回退出一组Profile
        /// 在A11， 该Profile是可以回读的，可以直接读取A11的Profile状态
        /// 而在其他的一些多通道温度巡检仪上A14， 只能按照技术指标，读取每个板卡模块的情况，从而推测出一组设定的通道
        /// </summary>
        List<DataAcquisitionBoardInfo> GetChannelProfile();
    }
}
