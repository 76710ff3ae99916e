namespace Selbera.Domain
{
    /// <summary>
    /// Builds the built-in units of the unit classes.
    /// </summary>
    internal static class UnitBuilder
    {
        /// <summary>
        /// A base unit: it refers to itself.
        /// </summary>
        public static Unit Base(int value, string display, string discription, params string[] names)
        {
            return new Unit(value, display, discription, new EquivalentAlgorithm(value), names);
        }

        /// <summary>
        /// A unit that is a multiple of the base unit: one of it is <paramref name="baseUnitsPerUnit"/>
        /// base units (1 kPa = 1000 Pa).
        /// </summary>
        public static Unit Scaled(int value, string display, string discription, int baseID, decimal baseUnitsPerUnit, params string[] names)
        {
            return new Unit(value, display, discription, new EquivalentAlgorithm(baseID, 1M / baseUnitsPerUnit, 0M), names);
        }

        /// <summary>
        /// A unit whose value is k * baseValue + b (℃ = K - 273.15).
        /// </summary>
        public static Unit Linear(int value, string display, string discription, int baseID, decimal k, decimal b, params string[] names)
        {
            return new Unit(value, display, discription, new EquivalentAlgorithm(baseID, k, b), names);
        }
    }
}
