/*
 * Holds a probe date as year, month and day fields.
 */
using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 探头日期
    /// </summary>
    public class DSDate
    {
        /// <summary>
        /// The fields take 2 + 1 + 1 = 4 bytes, the length that ClassBlock(8, 4) gives the date in
        /// SensorBasicInfoBlock.
        /// </summary>
        [SimpleBlock(1, 2)]
        public ushort Year { get; set; }
        [SimpleBlock(2, 1)]
        public byte Month { get; set; }
        [SimpleBlock(3, 1)]
        public byte Day { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DSDate()
        {
        }
    }
}
