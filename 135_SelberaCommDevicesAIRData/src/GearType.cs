namespace Selbera.Comm.Devices.AIR.Data
{
    /// <summary>
    /// 档位
    /// </summary>
    public enum GearType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 交流
        /// </summary>
        AC,

        /// <summary>
        /// 直流
        /// </summary>
        DC,

        /// <summary>
        /// 交直流
        /// </summary>
        AC_DC,
    }
}
