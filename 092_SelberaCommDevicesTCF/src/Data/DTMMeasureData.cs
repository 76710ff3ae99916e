/*
 * Holds one DTM measurement frame for two channels as auto-properties with no logic. It has the
 * CTL parameter byte and, for each channel, an item byte plus raw and final millivolt and
 * thermocouple-temperature values.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    /// <summary>
    /// DTM测量数据
    /// </summary>
    public class DTMMeasureData
    {
        /// <summary>
        /// CTL参数。参数用来设置校准调整，滤波，量程等。
        /// </summary>
        public byte CTL { get; set; }
        /// <summary>
        /// 测量通道1的项目
        /// </summary>
        public byte Channel1Item { get; set; }
        /// <summary>
        /// 测量通道1的电压原始数据
        /// </summary>
        public double Channel1mVOriginal { get; set; }
        /// <summary>
        /// 测量通道1的电压最终数据
        /// 参考A0048软件手册，根据校准结果修补原始数据后，得到经过校准的最终数据
        /// </summary>
        public double Channel1mVFinal { get; set; }
        /// <summary>
        /// 测量通道1的温度原始数据。测量通道没有补偿，所以没有原始数据和最终数据区分。
        /// </summary>
        public double Channel1TCOriginal { get; set; }

        /// <summary>
        /// Channel 1's final temperature and all the channel-2 members mirror the documented
        /// channel-1 members by name.
        /// </summary>
        public double Channel1TCFinal { get; set; }

        public byte Channel2Item { get; set; }

        public double Channel2mVOriginal { get; set; }

        public double Channel2mVFinal { get; set; }

        public double Channel2TCOriginal { get; set; }

        public double Channel2TCFinal { get; set; }
    }
}
