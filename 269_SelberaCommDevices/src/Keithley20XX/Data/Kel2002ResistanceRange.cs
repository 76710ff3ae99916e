namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002ResistanceRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _20ohm,
        _200ohm,
        _2Kohm,
        _20Kohm,
        _200Kohm,
        _2Mohm,
        _20Mohm,
        _200Mohm,
        _1050Mohm,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
        /// <summary>Same as <see cref="_200ohm"/>.</summary>
        R100ohm = _200ohm,
        /// <summary>Same as <see cref="_2Kohm"/>.</summary>
        R1Kohm = _2Kohm,
        /// <summary>Same as <see cref="_20Kohm"/>.</summary>
        R10Kohm = _20Kohm,
        /// <summary>Same as <see cref="_200Kohm"/>.</summary>
        R100Kohm = _200Kohm,
    }
}
