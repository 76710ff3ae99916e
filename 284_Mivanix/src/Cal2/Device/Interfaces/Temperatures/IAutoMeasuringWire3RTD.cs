using Cal2.Device.Base;

namespace Cal2.Device.Interfaces.Temperatures
{
    /// <summary>
    /// Switches a channel and sets its wiring scheme in a single call.
    /// </summary>
    public interface IAutoMeasuringWire3RTD
    {
        /// <summary>
        /// 硬件是否支持测电阻
        /// </summary>
        bool HardwareMeasuringWirewoundResistance { get; }

        /// <summary>
        /// 是否支持改变通道的接线方式的命令
        /// </summary>
        bool IsSupportChangingChannelWiringMethodCommand { get; } 

        /// <summary>
        /// 切换通道
        /// </summary>
        /// <param name="channelNum">通道号</param>
        /// <param name="wiringMethod">接线方式:0:两线制，1:三线制，2:四线制</param>
        bool SwitchChannel(int channelNum, int wiringMethod);
    }
}
