namespace Selbera.Comm.Devices.Cyrivik.ASM
{
    /// <summary>
    /// Member names other than NONE, R400 and R4000 are sent verbatim as the CH_CONF keyword.
    /// </summary>
    public enum FunctionType : byte
    {
        NONE = 0,
        /// <summary>
        /// 直流电压
        /// </summary>
        DCV = 1,
        /// <summary>
        /// 直流毫安电流
        /// </summary>
        MA = 2,
        /// <summary>
        /// 直流毫伏电压
        /// </summary>
        MV = 3,
        /// <summary>
        /// 开关量
        /// </summary>
        SWITCH = 4,
        /// <summary>
        /// 400欧电阻
        /// </summary>
        R400 = 5,
        /// <summary>
        /// 4000欧电阻
        /// </summary>
        R4000 = 6,
        /// <summary>Same as <see cref="MV"/>.</summary>
        TC = MV,
        /// <summary>Same as <see cref="R400"/>.</summary>
        RTD = R400,
        /// <summary>Same as <see cref="R4000"/>.</summary>
        HighRTD = R4000,
        /// <summary>Same as <see cref="MA"/>.</summary>
        ISENSE = MA,
        /// <summary>Same as <see cref="SWITCH"/>.</summary>
        BUILT_IN_SELF_TEST = SWITCH,
    }
}
