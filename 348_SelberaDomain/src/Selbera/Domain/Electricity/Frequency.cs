using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// A frequency.
    /// </summary>
    [Serializable]
    public class Frequency : PhysicalQuantity
    {
        public Frequency()
        {
        }

        /// <summary>
        /// A unit that is no frequency unit gives an empty frequency.
        /// </summary>
        public Frequency(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Frequency Empty
        {
            get { return new Frequency(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return FrequencyUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Frequency(value, unit);
        }

        public static new Frequency Parse(double value, Unit unit)
        {
            return new Frequency(value, unit);
        }

        public static new Frequency Parse(double value, string unit)
        {
            return new Frequency(value, FrequencyUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty frequency.
        /// </summary>
        public static new Frequency Parse(string value, string unit)
        {
            return new Frequency(ParseValue(value), FrequencyUnit.Parse(unit));
        }

        public static new Frequency Parse(string value, Unit unit)
        {
            return new Frequency(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Frequency result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Frequency result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same frequency in another unit; empty when the unit is no frequency unit.
        /// </summary>
        public new Frequency ToUnit(Unit unit)
        {
            return (Frequency)base.ToUnit(unit);
        }

        public new Frequency ToUnit_Span(Unit unit)
        {
            return (Frequency)base.ToUnit_Span(unit);
        }

        public static Frequency ConvertTo(Frequency value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
