using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 记录变量代号
    /// </summary>
    [Serializable()]
    public enum RecordDataVariableCode
    {
        /// <summary>
        /// 原始表项
        /// </summary>
        Original = 0,

        /// <summary>
        /// 最大值
        /// </summary>
        Max = 1,

        /// <summary>
        /// 最小值
        /// </summary>
        Min = 2,

        /// <summary>
        /// 锋锋值
        /// </summary>
        FengFeng = 3,

        /// <summary>
        /// 平均值
        /// </summary>
        Average = 4,

        /// <summary>
        /// 计算值
        /// </summary>
        RatioZoom = 5
    }
}
