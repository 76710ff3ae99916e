/*
 * Pairs a channel identifier of any type with a Pressure; the scanner fills it with each frame
 * row's channel text and the reading converted to psi.
 */
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.ScannerLibraries
{
    /// <summary>
    /// 通道压力
    /// </summary>
    public class ChannelData<T>
    {
        public ChannelData() { }

        public ChannelData(T channelNumber, Pressure channelPressure)
        {
            ChannelNumber = channelNumber;
            ChannelPressure = channelPressure;
        }

        /// <summary>
        /// 通道编号
        /// </summary>
        public T ChannelNumber { get; set; }
        /// <summary>
        /// 通道压力值
        /// </summary>
        public Pressure ChannelPressure { get; set; }
    }
}
