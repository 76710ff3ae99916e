using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// The frequency units. The hertz is the base unit; ids follow the fieldbus unit codes.
    /// </summary>
    public static class FrequencyUnit
    {
        public static readonly Unit Hz = UnitBuilder.Base(1077, "Hz", "Hertz", "hertz");
        public static readonly Unit GHz = UnitBuilder.Scaled(1079, "GHz", "Gigahertz", 1077, 1000000000M);
        public static readonly Unit MHz = UnitBuilder.Scaled(1080, "MHz", "Megahertz", 1077, 1000000M);
        public static readonly Unit kHz = UnitBuilder.Scaled(1081, "kHz", "Kilohertz", 1077, 1000M, "KHz");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The frequency unit with the name; unknown when the name is no frequency unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return FrequencyUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return FrequencyUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return FrequencyUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return FrequencyUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return FrequencyUnitCollection.Units.IsUnit(name);
        }
    }
}
