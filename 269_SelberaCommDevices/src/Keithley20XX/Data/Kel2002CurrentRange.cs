namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002CurrentRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _200uA,
        _2mA,
        _20mA,
        _200mA,
        _2A,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
        /// <summary>Same as <see cref="_20mA"/>.</summary>
        R10mA = _20mA,
        /// <summary>Same as <see cref="_200mA"/>.</summary>
        R100mA = _200mA,
        /// <summary>Same as <see cref="_2A"/>.</summary>
        R1A = _2A,
    }
}
