/*
 * Enumerates cold-junction compensation modes for a temperature source, with several alias names
 * for Auto and Fix.
 */
namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 温度源CJC模式
    /// </summary>
    public enum TemperatureSourceCJCMode
    {
        /// <summary>
        /// 自动检测
        /// </summary>
        Auto,

        /// <summary>
        /// 固定值
        /// </summary>
        Fix,
        /// <summary>
        /// Auto and Fix take 0 and 1 implicitly, so the explicit values start at 2.
        /// </summary>
        Uncompensated = 2,
        Compensated = 3,
        Rang = 4,
        /// <summary>Same as <see cref="Fix"/>.</summary>
        FixCompensation = Fix,
        /// <summary>Same as <see cref="Auto"/>.</summary>
        InternalCompensation = Auto,
        /// <summary>Same as <see cref="Auto"/>.</summary>
        ICJC = Auto,
    }
}
