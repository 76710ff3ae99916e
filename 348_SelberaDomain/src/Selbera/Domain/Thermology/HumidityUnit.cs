using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// The humidity units: relative humidity in percent.
    /// </summary>
    public static class HumidityUnit
    {
        public static readonly Unit RH = UnitBuilder.Base(1801, "%RH", "Relative humidity", "RH", "%rh");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The humidity unit with the name; unknown when the name is no humidity unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return HumidityUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return HumidityUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return HumidityUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return HumidityUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return HumidityUnitCollection.Units.IsUnit(name);
        }
    }
}
