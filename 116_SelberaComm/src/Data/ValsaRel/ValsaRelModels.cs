using System;

namespace Selbera.Comm.Data.ValsaRel
{
    /// <summary>
    /// 测量项
    /// </summary>
    [Serializable]
    public enum MeasureItem
    {
        /// <summary>
        /// Zero is the default for an unset field, so an unassigned measure item reads as unknown.
        /// </summary>
        UnKnown = 0,//未知
        V = 1,//电压值
        I = 2,//电流值
        T = 3,//温度值
        S = 4,//电阻值
        H = 5,//压强值,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Off = UnKnown,
        /// <summary>Same as <see cref="V"/>.</summary>
        DC_mV = V,
        /// <summary>Same as <see cref="I"/>.</summary>
        DC_mA = I,
        /// <summary>Same as <see cref="S"/>.</summary>
        Switch = S,
        /// <summary>Same as <see cref="H"/>.</summary>
        HART = H,
    }

    /// <summary>
    /// application里关于变量的枚举
    /// </summary>
    [Serializable]
    public enum HartFunctionItem
    {
        /// <summary>
        /// Values start at four and are explicit; keep them unchanged, as the numbers themselves
        /// identify each variable.
        /// </summary>
        PV_MP = 4,
        AO_MP = 5,
        AO_MI = 6,
        /// <summary>Same as <see cref="PV_MP"/>.</summary>
        HART = PV_MP,
        /// <summary>Same as <see cref="AO_MI"/>.</summary>
        mA = AO_MI,
    }

    /// <summary>
    /// 开关类型
    /// </summary>
    [Serializable]
    public enum SwitchWorkType
    {
        /// <summary>
        /// Later members count up from zero, so inserting one shifts every value after it.
        /// </summary>
        Null = 0,
        OffToOn,
        OnToOff,
        OffOnOff,
        OnOffOn
    }

}
