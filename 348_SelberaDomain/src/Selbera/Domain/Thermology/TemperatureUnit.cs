/*
 * Declares the temperature units as shared static values: Kelvin is built as the base, and the
 * others as linear units that refer to id 1000 (Kelvin). Every parse and check method delegates to
 * TemperatureUnitCollection.Units, so only units listed in that collection are found by name or
 * id.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// The temperature units. Kelvin is the base unit; ids follow the fieldbus unit codes
    /// (1000 K, 1001 ℃, 1002 ℉, 1003 °R).
    /// </summary>
    public static class TemperatureUnit
    {
        public static readonly Unit K = UnitBuilder.Base(1000, "K", "Kelvin", "Kelvin");
        public static readonly Unit C = UnitBuilder.Linear(1001, "℃", "Celsius", 1000, 1M, -273.15M, "°C", "C", "Celsius", "degC", "DEG C");
        /// <summary>
        /// The factor and offset fit value = K × factor + offset; for example, 300 K × 1.8 − 459.67
        /// gives 80.33 ℉.
        /// </summary>
        public static readonly Unit F = UnitBuilder.Linear(1002, "℉", "Fahrenheit", 1000, 1.8M, -459.67M, "°F", "F", "Fahrenheit", "degF", "DEG F");
        public static readonly Unit R = UnitBuilder.Linear(1003, "°R", "Rankine", 1000, 1.8M, 0M, "R", "Rankine");
        public static readonly Unit Re = UnitBuilder.Linear(1005, "°Re", "Réaumur", 1000, 0.8M, -218.52M, "Re", "Réaumur");
        public static readonly Unit mK = UnitBuilder.Linear(1006, "mK", "Millikelvin", 1000, 1000M, 0M);

        /// <summary>
        /// Returns the shared Unit.unknown, which Unit.IsEmpty reports as empty, so callers can
        /// compare a parse result against it.
        /// </summary>
        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The temperature unit with the name; unknown when the name is no temperature unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return TemperatureUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return TemperatureUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return TemperatureUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return TemperatureUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return TemperatureUnitCollection.Units.IsUnit(name);
        }
    }
}
