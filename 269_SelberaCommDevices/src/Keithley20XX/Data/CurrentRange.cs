namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum CurrentRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _10mA,
        _100mA,
        _1A,
        _3A,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        A = _AutoRange,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        AutoRange = _AutoRange,
        /// <summary>Same as <see cref="_10mA"/>.</summary>
        R10mA = _10mA,
        /// <summary>Same as <see cref="_100mA"/>.</summary>
        R100mA = _100mA,
        /// <summary>Same as <see cref="_1A"/>.</summary>
        R1000mA = _1A,
        /// <summary>Same as <see cref="_3A"/>.</summary>
        R3A = _3A,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
        /// <summary>Same as <see cref="_10mA"/>.</summary>
        I10mA = _10mA,
        /// <summary>Same as <see cref="_100mA"/>.</summary>
        I100mA = _100mA,
        /// <summary>Same as <see cref="_1A"/>.</summary>
        I1A = _1A,
        /// <summary>Same as <see cref="_3A"/>.</summary>
        I3A = _3A,
    }
}
