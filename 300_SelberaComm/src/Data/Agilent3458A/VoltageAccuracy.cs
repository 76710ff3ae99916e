namespace Selbera.Comm.Data.Agilent3458A
{
    /// <summary>
    /// Autorange is zero, so a default value selects automatic ranging; the fixed ranges follow in
    /// ascending decade order.
    /// </summary>
    public enum VoltageAccuracy
    {
        Autorange = 0,
        _100mV,
        _1V,
        _10V,
        _100V,
        _1000V,
        /// <summary>The name the adapter gives to <see cref="_100mV"/>.</summary>
        VoltageFiveAndHalfBitsAccuracy = _100mV,
        /// <summary>The name the adapter gives to <see cref="_1V"/>.</summary>
        VoltageSixAndHalfBitsAccuracy = _1V,
        /// <summary>The name the adapter gives to <see cref="_10V"/>.</summary>
        VoltageSevenAndHalfBitsAccuracy = _10V,
        /// <summary>The name the adapter gives to <see cref="_100V"/>.</summary>
        VoltageEightAndHalfBitsAccuracy = _100V,
        /// <summary>The name the adapter gives to <see cref="_1000V"/>.</summary>
        VoltageNineAndHalfBitsAccuracy = _1000V,
    }
}
