namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    /// <summary>
    /// 电阻取样测量范围
    /// </summary>
    public enum ResistanceRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _100ohm,
        _1Kohm,
        _10Kohm,
        _100Kohm,
        _1Mohm,
        _10Mohm,
        _100Mohm,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        A = _AutoRange,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        AutoRange = _AutoRange,
        /// <summary>Same as <see cref="_100ohm"/>.</summary>
        R100ohm = _100ohm,
        /// <summary>Same as <see cref="_1Kohm"/>.</summary>
        R1Kohm = _1Kohm,
        /// <summary>Same as <see cref="_1Kohm"/>.</summary>
        R1000ohm = _1Kohm,
        /// <summary>Same as <see cref="_10Kohm"/>.</summary>
        R10Kohm = _10Kohm,
        /// <summary>Same as <see cref="_100Kohm"/>.</summary>
        R100Kohm = _100Kohm,
        /// <summary>Same as <see cref="_1Mohm"/>.</summary>
        R1Mohm = _1Mohm,
        /// <summary>Same as <see cref="_10Mohm"/>.</summary>
        R10Mohm = _10Mohm,
        /// <summary>Same as <see cref="_100Mohm"/>.</summary>
        R100Mohm = _100Mohm,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
    }
}
