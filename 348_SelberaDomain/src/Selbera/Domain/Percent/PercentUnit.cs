using System;

namespace Selbera.Domain.Percent
{
    /// <summary>
    /// The percent unit; id 1342 as in the fieldbus unit codes.
    /// </summary>
    public static class PercentUnit
    {
        public static readonly Unit Percent = UnitBuilder.Base(1342, "%", "Percent", "percent");


        public static Unit unknown
        {
            get { return Unit.unknown; }
        }

        /// <summary>
        /// The percent unit with the name; unknown when the name is no percent unit.
        /// </summary>
        public static Unit Parse(string name)
        {
            return PercentUnitCollection.Units.Parse(name);
        }

        public static Unit Parse(int value)
        {
            return PercentUnitCollection.Units.Parse(value);
        }

        public static bool TryParse(string name, out Unit result)
        {
            return PercentUnitCollection.Units.TryParse(name, out result);
        }

        public static bool IsUnit(Unit unit)
        {
            return PercentUnitCollection.Units.IsUnit(unit);
        }

        public static bool IsUnit(string name)
        {
            return PercentUnitCollection.Units.IsUnit(name);
        }
    }
}
