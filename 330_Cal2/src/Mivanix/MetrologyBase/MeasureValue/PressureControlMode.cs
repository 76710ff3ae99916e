using System;
using Cal2.MetrologyBase;

namespace Cal2.MetrologyBase.MeasureValue
{
    /// <summary>
    /// 压力控制模式
    /// </summary>
    [Serializable]
    public enum PressureControlMode
    {
        /// <summary>
        /// -1 marks an unknown mode, keeping zero for standby measuring.
        /// </summary>
        UnKnown=-1,
        /// <summary>
        /// 待机测量模式
        /// </summary>
        Standby_Measure = 0,
        /// <summary>
        /// 控制模式
        /// </summary>
        Control = 1,
        /// <summary>
        /// 排气模式
        /// </summary>
        Vent = 2,
        /// <summary>
        /// 调零模式
        /// </summary>
        Zero = 3,
    }
}
