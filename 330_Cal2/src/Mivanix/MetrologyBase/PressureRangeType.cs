using Cal2.Wpf.ModuleBase.Localization;

namespace Cal2.MetrologyBase
{
    /// <summary>
    /// Values are powers of two, so they can be tested with bitwise masks.
    /// </summary>
    public enum PressureRangeType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 正压
        /// </summary>
        Positive = 2,
        /// <summary>
        /// 负压
        /// </summary>
        Negative = 4,
        /// <summary>
        /// 复合
        /// </summary>
        Compound = 8,
    }

    /// <summary>
    /// 动态压力，基本量压力弄错了一个数值
    /// </summary>
    public enum Pro_RangeType
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 正压
        /// </summary>
        Positive = 2,
        /// <summary>
        /// 负压
        /// </summary>
        Negative = 4,
        /// <summary>
        /// 复合
        /// </summary>
        Compound = 8,
    }
}
