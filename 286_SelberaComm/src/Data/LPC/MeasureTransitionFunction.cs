using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 测量开方函数
    /// </summary>
    [Serializable()]
    public enum MeasureTransitionFunction
    {
        /// <summary>
        /// 线性变换
        /// </summary>
        Linearity = 0,

        /// <summary>
        /// 开方变换
        /// </summary>
        Flow = 1
    }
}
