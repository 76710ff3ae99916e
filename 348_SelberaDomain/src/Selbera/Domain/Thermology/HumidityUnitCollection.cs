/*
 * Holds the humidity unit RH alone in one shared instance built on the first read of Units; the
 * private constructor allows no other instance.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// The units a humidity accepts.
    /// </summary>
    [Serializable]
    public class HumidityUnitCollection : DomainUnitCollectionBase
    {
        private static HumidityUnitCollection _Units;

        private HumidityUnitCollection()
            : base(new[] { HumidityUnit.RH })
        {
        }

        public static HumidityUnitCollection Units
        {
            get { return _Units ?? (_Units = new HumidityUnitCollection()); }
        }
    }
}
