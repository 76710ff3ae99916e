namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    public enum Kel2002VoltageRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _200mV,
        _2V,
        _20V,
        _200V,
        _1100V,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
        /// <summary>Same as <see cref="_200mV"/>.</summary>
        R100mV = _200mV,
        /// <summary>Same as <see cref="_2V"/>.</summary>
        R1V = _2V,
        /// <summary>Same as <see cref="_20V"/>.</summary>
        R10V = _20V,
        /// <summary>Same as <see cref="_200V"/>.</summary>
        R100V = _200V,
        /// <summary>Same as <see cref="_1100V"/>.</summary>
        R1000V = _1100V,
    }
}
