using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// The units a temperature accepts.
    /// </summary>
    [Serializable]
    public class TemperatureUnitCollection : DomainUnitCollectionBase
    {
        private static TemperatureUnitCollection _Units;

        private TemperatureUnitCollection()
            : base(new[] { TemperatureUnit.C, TemperatureUnit.K, TemperatureUnit.F, TemperatureUnit.R, TemperatureUnit.Re, TemperatureUnit.mK })
        {
        }

        public static TemperatureUnitCollection Units
        {
            get { return _Units ?? (_Units = new TemperatureUnitCollection()); }
        }

        /// <summary>
        /// The three units the program offers for temperatures: K, ℃ and ℉.
        /// </summary>
        public Unit[] UnitsArrayKCF
        {
            get { return new[] { TemperatureUnit.K, TemperatureUnit.C, TemperatureUnit.F }; }
        }
    }
}
