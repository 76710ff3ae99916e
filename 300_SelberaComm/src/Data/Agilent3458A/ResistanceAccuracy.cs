namespace Selbera.Comm.Data.Agilent3458A
{
    public enum ResistanceAccuracy
    {
        /// <summary>
        /// Zero means autorange, so an unset field defaults to it; fixed ranges rise by decades
        /// from here.
        /// </summary>
        Autorange = 0,
        _10ohm,
        _100ohm,
        _1kohm,
        _10kohm,
        _100kohm,
        _1Mohm,
        _10Mohm,
        _100Mohm,
        _1Gohm,
        /// <summary>The name the adapter gives to <see cref="Autorange"/>.</summary>
        ResistanceEightBitsAccuracy = Autorange,
        /// <summary>The name the adapter gives to <see cref="_100ohm"/>.</summary>
        ResistanceSevenBitsAccuracy = _100ohm,
        /// <summary>The name the adapter gives to <see cref="_1kohm"/>.</summary>
        ResistanceSixAndHalfBitsAccuracy = _1kohm,
        /// <summary>The name the adapter gives to <see cref="_10kohm"/>.</summary>
        ResistanceSixBitsAccuracy = _10kohm,
        /// <summary>The name the adapter gives to <see cref="_100kohm"/>.</summary>
        ResistanceFiveAndHalfBitsAccuracy = _100kohm,
    }
}
