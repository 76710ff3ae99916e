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
        InValid = 4,
        None = 5,
        Pumping = 6,
        Pumping_Vent = 7,
        RangeChanging = 8,
        META_NULL = 9,
        Hold = 10,
        NoneZero = 11,
        PauseControl = 12,
        PauseVent = 13,
        Slow = 14,
        LinerSlowest = 15,
        QUIT_SHUNT = 16,
        SHUNT = 17,
        STOP = 18,
        AntiVacuum = 19,
        STAB = 20,
        FILL = 21,
        Negative = 22,
        Vacuum = 23,
        SlewRate = 24,
        Manometer = 25,
        NA = 26,
        SP_Mode = 27,
        TR_Mode = 28,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknown = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        Unknow = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        UNKONW = UnKnown,
        /// <summary>Same as <see cref="UnKnown"/>.</summary>
        UNKOWN = UnKnown,
        /// <summary>Same as <see cref="Control"/>.</summary>
        CONTROL = Control,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        VENT = Vent,
        /// <summary>Same as <see cref="Zero"/>.</summary>
        ZERO = Zero,
        /// <summary>Same as <see cref="Standby_Measure"/>.</summary>
        Measure = Standby_Measure,
        /// <summary>Same as <see cref="Standby_Measure"/>.</summary>
        MEASURE = Standby_Measure,
        /// <summary>Same as <see cref="Standby_Measure"/>.</summary>
        PressureMeasurement = Standby_Measure,
        /// <summary>Same as <see cref="Standby_Measure"/>.</summary>
        StandbyMode = Standby_Measure,
        /// <summary>Same as <see cref="Control"/>.</summary>
        PressureControl = Control,
        /// <summary>Same as <see cref="Control"/>.</summary>
        SetPoint = Control,
        /// <summary>Same as <see cref="Control"/>.</summary>
        SET = Control,
        /// <summary>Same as <see cref="Control"/>.</summary>
        On = Control,
        /// <summary>Same as <see cref="Vent"/>.</summary>
        VentToAtmosphere = Vent,
        /// <summary>Same as <see cref="InValid"/>.</summary>
        Invalid = InValid,
    }
}
