using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// The volume flow units. Litre per minute is the base unit. Flow is a flow reading whose unit the instrument does not tell; it converts into nothing.
    /// </summary>
    public static class VolFlowUnit
    {
        public static readonly Unit L_min = UnitBuilder.Base(1901, "L/min", "Litre per minute", "l/min", "LPM");
        public static readonly Unit mL_min = UnitBuilder.Scaled(1902, "mL/min", "Millilitre per minute", 1901, 0.001M, "ml/min");
        public static readonly Unit L_h = UnitBuilder.Scaled(1903, "L/h", "Litre per hour", 1901, 1M / 60M, "l/h");
        public static readonly Unit L_s = UnitBuilder.Scaled(1904, "L/s", "Litre per second", 1901, 60M, "l/s");
        public static readonly Unit m3_h = UnitBuilder.Scaled(1905, "m3/h", "Cubic metre per hour", 1901, 1000M / 60M, "m³/h");
        public static readonly Unit m3_min = UnitBuilder.Scaled(1906, "m3/min", "Cubic metre per minute", 1901, 1000M, "m³/min");
        public static readonly Unit Flow = UnitBuilder.Base(1999, "Flow", "Flow");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The volume flow unit with the name; unknown when the name is no volume flow unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return VolFlowUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return VolFlowUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return VolFlowUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return VolFlowUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return VolFlowUnitCollection.Units.IsUnit(name);
        }
    }
}
