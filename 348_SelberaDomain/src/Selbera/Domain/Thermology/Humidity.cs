using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// A relative humidity.
    /// </summary>
    [Serializable]
    public class Humidity : PhysicalQuantity
    {
        public Humidity()
        {
        }

        /// <summary>
        /// A relative humidity in %RH.
        /// </summary>
        public Humidity(double value)
            : base(value, HumidityUnit.RH)
        {
        }

        /// <summary>
        /// A unit that is no humidity unit gives an empty humidity.
        /// </summary>
        public Humidity(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Humidity Empty
        {
            get { return new Humidity(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return HumidityUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Humidity(value, unit);
        }

        public static new Humidity Parse(double value, Unit unit)
        {
            return new Humidity(value, unit);
        }

        public static new Humidity Parse(double value, string unit)
        {
            return new Humidity(value, HumidityUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty humidity.
        /// </summary>
        public static new Humidity Parse(string value, string unit)
        {
            return new Humidity(ParseValue(value), HumidityUnit.Parse(unit));
        }

        public static new Humidity Parse(string value, Unit unit)
        {
            return new Humidity(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Humidity result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Humidity result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same humidity in another unit; empty when the unit is no humidity unit.
        /// </summary>
        public new Humidity ToUnit(Unit unit)
        {
            return (Humidity)base.ToUnit(unit);
        }

        public new Humidity ToUnit_Span(Unit unit)
        {
            return (Humidity)base.ToUnit_Span(unit);
        }

        public static Humidity ConvertTo(Humidity value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
