/*
 * Enumerates pressure channels by byte codes plus named values from 256 up. Inner, Inner_High and
 * Internal all share 0x81, so converting that value back to a name cannot tell them apart.
 */
namespace Cal2.Device.Base
{
    /// <summary>
    /// 压力通道
    /// </summary>
    public enum PressureChannelType
    {
        /// <summary>
        /// 默认
        /// </summary>
        Default = 0xFF,
        /// <summary>
        ///压力模块
        /// </summary>
        Inner = 0x81,
        /// <summary>
        /// 低压
        /// </summary>
        Inner_Low = 0x82,
        /// <summary>
        /// 高压
        /// </summary>
        Inner_High = 0x81,
        /// <summary>
        /// 外设压力仪表
        /// </summary>
        Extenal = 0x83,
        /// <summary>
        /// Values from 256 up lie outside the byte range used by the codes above, so they never
        /// collide with them.
        /// </summary>
        Undefined = 256,
        G = 257,
        AUX_INDICATOR = 258,
        Unknown = 259,
        Any = 260,
        None = 261,
        Invalid = 262,
        GetPressure = 263,
        /// <summary>Same as <see cref="Inner"/>.</summary>
        Internal = Inner,
    }
}
