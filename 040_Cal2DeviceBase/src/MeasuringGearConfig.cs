/*
 * Ties a range module to the board slot and channel it sits in; three settable properties with no
 * checks, so slot and channel stay 0 until they are set.
 */
using Cal2.Device.Base.Multimeters;
using Cal2.MetrologyBase.Electricity;
using Cal2.Util;

namespace Cal2.Device.Base
{
    public class MeasuringGearConfig
    {
        /// <summary>
        /// 量程模块
        /// </summary>
        public MeasuringGearBase MeasuringGear { get; set; }

        /// <summary>
        /// 量程模块槽位
        /// </summary>
        public int BoardNum { get; set; }

        /// <summary>
        /// 量程模块通道
        /// </summary>
        public int ChannelNum { get; set; }
    }
}
