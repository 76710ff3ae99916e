/*
 * Sub-type enumerations for pressure-filled thermometers and for noble- and cheap-metal
 * thermocouple graduations; each member has an explicit value numbered from zero.
 */
namespace BrasaVo.Common
{
    /// <summary>
    /// 压力式温度计 - 类型
    /// </summary>
    public enum PressureFilledThermometerSubType
    {
        Vapor = 0,
        Gas = 1,
        FullCompensation = 2
    }

    /// <summary>
    /// 贵金属-温度计分度号
    /// </summary>
    public enum NobleMetalTCSubType
    {
        S = 0,
        R = 1,
        B = 2
    }

    /// <summary>
    /// 廉价金属-温度计分度号
    /// </summary>
    public enum CheapMetalTCSubType
    {
        /// <summary>
        /// Values run from 0 to 11 in declaration order.
        /// </summary>
        K = 0,
        N = 1,
        E = 2,
        J = 3,
        T = 4,
        A = 5,
        C = 6,
        D = 7,
        G = 8,
        L = 9,
        LR = 10,
        U = 11
    }
}
