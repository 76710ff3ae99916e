namespace Selbera.Comm.Devices.Keithley20XX.Data
{
    /// <summary>
    /// 电压取样测量范围，V，可以枚举所有电压范围
    /// </summary>
    public enum VoltageRange
    {
        /// <summary>
        /// Auto ranging is member 0, which is this enum's default value.
        /// </summary>
        _AutoRange,
        _100mV,
        _1V,
        _10V,
        _100V,
        _1000V,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        A = _AutoRange,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        AutoRange = _AutoRange,
        /// <summary>Same as <see cref="_AutoRange"/>.</summary>
        Auto = _AutoRange,
        /// <summary>Same as <see cref="_100mV"/>.</summary>
        R100mV = _100mV,
        /// <summary>Same as <see cref="_100mV"/>.</summary>
        U100mV = _100mV,
        /// <summary>Same as <see cref="_1V"/>.</summary>
        R1V = _1V,
        /// <summary>Same as <see cref="_1V"/>.</summary>
        U1V = _1V,
        /// <summary>Same as <see cref="_10V"/>.</summary>
        R10V = _10V,
        /// <summary>Same as <see cref="_10V"/>.</summary>
        U10V = _10V,
        /// <summary>Same as <see cref="_100V"/>.</summary>
        R100V = _100V,
        /// <summary>Same as <see cref="_100V"/>.</summary>
        U100V = _100V,
        /// <summary>Same as <see cref="_1000V"/>.</summary>
        R1000V = _1000V,
        /// <summary>Same as <see cref="_1000V"/>.</summary>
        U1000V = _1000V,
    }
}
