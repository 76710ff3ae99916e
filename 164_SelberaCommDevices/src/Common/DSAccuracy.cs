using Selbera.Comm.Devices.CustomAttribute;

namespace Selbera.Comm.Devices.Common
{
    /// <summary>
    /// 精度等级对应的阈值
    /// </summary>
    public class DSAccuracy
    {
        /// <summary>
        /// 区间索引
        /// </summary>
        [SimpleBlock(1, 1)]
        public byte SectionIndex { get; set; }

        /// <summary>
        /// 区间1下限
        /// </summary>
        [SimpleBlock(2, 4)]
        public float SectionOneLowerRange { get; set; }

        /// <summary>
        /// 区间1上限
        /// </summary>
        [SimpleBlock(3, 4)]
        public float SectionOneUpperRange { get; set; }

        /// <summary>
        /// 区间1百分比1，绝对值2
        /// </summary>
        [SimpleBlock(4, 1)]
        public byte SectionOneToleranceType { get; set; }

        /// <summary>
        /// 区间1阈值
        /// </summary>
        [SimpleBlock(5, 4)]
        public float SectionOneToleranceValue { get; set; }

        /// <summary>
        /// 区间2下限
        /// </summary>
        [SimpleBlock(6, 4)]
        public float SectionTwoLowerRange { get; set; }

        /// <summary>
        /// 区间2上限
        /// </summary>
        [SimpleBlock(7, 4)]
        public float SectionTwoUpperRange { get; set; }

        /// <summary>
        /// 区间2百分比1，绝对值2
        /// </summary>
        [SimpleBlock(8, 1)]
        public byte SectionTwoToleranceType { get; set; }

        /// <summary>
        /// 区间2阈值     
        /// </summary>
        [SimpleBlock(9, 4)]
        public float SectionTwoToleranceValue { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DSAccuracy()
        { 
        }
    }
}
