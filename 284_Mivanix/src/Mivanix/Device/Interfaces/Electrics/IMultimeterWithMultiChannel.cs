using Cal2.Device.Base.Attributes;
using Cal2.Device.Base.TemperatureMultipexSwitch;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Base.Multimeters;

namespace Cal2.Device.Interfaces.Electrics
{
    /// <summary>
    /// 用于多通道数据采集切换的万用表
    /// </summary>
    public interface IMultimeterWithMultiChannel : IMultimeter
    {
        /// <summary>
        /// 根据多通道数据采集切换信息设定测量挡位
        /// </summary>
        /// <param name="channelInfo"></param>
        /// <returns></returns>
        bool SetMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo);

        /// <summary>
        /// 通道的万用表测量挡位比较
        /// </summary>
        /// <param name="channelInfo1"></param>
        /// <param name="channelInfo2"></param>
        /// <returns></returns>
        bool IsSameMeasureGearByChannelInfo(DataAcquisitionChannelInfoBase channelInfo1,
            DataAcquisitionChannelInfoBase channelInfo2);

        /// <summary>
        /// 测试通道
        /// </summary>
        /// <returns></returns>
        bool SetMultimeterChanne1();
    }
}
