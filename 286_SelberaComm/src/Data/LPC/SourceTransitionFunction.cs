using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 供电源开方函数
    /// </summary>
    [Serializable()]
    public enum SourceTransitionFunction
    {
        /// <summary>
        /// 线性变换
        /// </summary>
        Linearity = 0,

        /// <summary>
        /// 开方变换
        /// </summary>
        Flow = 1,

        /// <summary>
        /// 阀门
        /// </summary>
        Valve = 2
    }
}
