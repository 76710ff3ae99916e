namespace Selbera.Comm.Data.Agilent3458A
{
    public enum CurrentAccuracy
    {
        Autorange = 0,

        /// <summary>
        /// Numbering continues implicitly from zero, so inserting a member shifts every later
        /// value.
        /// </summary>
        _dot1uA,
        _1uA,
        _10uA,
        _100uA,
        _1mA,
        _10mA,
        _100mA,
        _1A,
        /// <summary>The name the adapter gives to <see cref="Autorange"/>.</summary>
        CurrentSixBitsAccuracy = Autorange,
        /// <summary>The name the adapter gives to <see cref="_10mA"/>.</summary>
        CurrentFourAndHalfBitsAccuracy = _10mA,
        /// <summary>The name the adapter gives to <see cref="_100mA"/>.</summary>
        CurrentFiveBitsAccuracy = _100mA,
        /// <summary>The name the adapter gives to <see cref="_1A"/>.</summary>
        CurrentFiveAndHalfBitsAccuracy = _1A,
    }
}
