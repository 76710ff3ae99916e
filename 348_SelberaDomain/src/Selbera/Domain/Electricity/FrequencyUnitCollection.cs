/*
 * Holds the frequency units, hertz then giga, mega and kilo, in one shared instance built on the
 * first read of Units; the private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The units a frequency accepts.
    /// </summary>
    [Serializable]
    public class FrequencyUnitCollection : DomainUnitCollectionBase
    {
        private static FrequencyUnitCollection _Units;

        private FrequencyUnitCollection()
            : base(new[] { FrequencyUnit.Hz, FrequencyUnit.GHz, FrequencyUnit.MHz, FrequencyUnit.kHz })
        {
        }

        public static FrequencyUnitCollection Units
        {
            get { return _Units ?? (_Units = new FrequencyUnitCollection()); }
        }
    }
}
