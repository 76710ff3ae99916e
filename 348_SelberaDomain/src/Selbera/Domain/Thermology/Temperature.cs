using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// A temperature.
    /// </summary>
    [Serializable]
    public class Temperature : PhysicalQuantity
    {
        public Temperature()
        {
        }

        /// <summary>
        /// A unit that is no temperature unit gives an empty temperature.
        /// </summary>
        public Temperature(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Temperature Empty
        {
            get { return new Temperature(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return TemperatureUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        public static new Temperature Parse(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        public static new Temperature Parse(double value, string unit)
        {
            return new Temperature(value, TemperatureUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty temperature.
        /// </summary>
        public static new Temperature Parse(string value, string unit)
        {
            return new Temperature(ParseValue(value), TemperatureUnit.Parse(unit));
        }

        public static new Temperature Parse(string value, Unit unit)
        {
            return new Temperature(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Temperature result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Temperature result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same temperature in another unit; empty when the unit is no temperature unit.
        /// </summary>
        public new Temperature ToUnit(Unit unit)
        {
            return (Temperature)base.ToUnit(unit);
        }

        public new Temperature ToUnit_Span(Unit unit)
        {
            return (Temperature)base.ToUnit_Span(unit);
        }

        public static Temperature ConvertTo(Temperature value, Unit unit)
        {
            return value.ToUnit(unit);
        }

        /// <summary>
        /// The difference, a temperature in the left operand's unit.
        /// </summary>
        public static Temperature operator -(Temperature left, Temperature right)
        {
            return (Temperature)((PhysicalQuantity)left - right);
        }
    }
}
