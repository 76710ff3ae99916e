using System;

namespace Selbera.Comm.Data.LPC
{
    /// <summary>
    /// 阀门检测点
    /// </summary>
    [Serializable()]
    public enum ValveCheckPosition
    {
        /// <summary>
        /// 低点
        /// </summary>
        Low = 0,

        /// <summary>
        /// 设定点
        /// </summary>
        Set = 1,

        /// <summary>
        /// 高点
        /// </summary>
        High = 2
    }
}
