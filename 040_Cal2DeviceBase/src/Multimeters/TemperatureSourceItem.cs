/*
 * Enumerates temperature source kinds by index, with Tc as an alias of TC.
 */
namespace Cal2.Device.Base.Multimeters
{
    /// <summary>
    /// 温度源索引
    /// </summary>
    public enum TemperatureSourceItem
    {
        /// <summary>
        /// 未知（用于通道配置时占用的一个索引）
        /// </summary>
        Unknown,
        /// <summary>
        /// 热电偶 (Thermocouple)
        /// </summary>
        TC,
        /// <summary>
        /// 热电阻 (Resistance Temperature Detector)
        /// </summary>
        RTD,
        /// <summary>
        /// Unknown, TC and RTD take 0 to 2 implicitly, so Read starts at 3 without overlap.
        /// </summary>
        Read = 3,
        Source = 4,
        /// <summary>Same as <see cref="TC"/>.</summary>
        Tc = TC,
    }
}
