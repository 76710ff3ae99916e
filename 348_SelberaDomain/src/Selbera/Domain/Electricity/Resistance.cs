using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// A resistance.
    /// </summary>
    [Serializable]
    public class Resistance : PhysicalQuantity
    {
        public Resistance()
        {
        }

        /// <summary>
        /// A unit that is no resistance unit gives an empty resistance.
        /// </summary>
        public Resistance(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Resistance Empty
        {
            get { return new Resistance(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return ResistanceUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Resistance(value, unit);
        }

        public static new Resistance Parse(double value, Unit unit)
        {
            return new Resistance(value, unit);
        }

        public static new Resistance Parse(double value, string unit)
        {
            return new Resistance(value, ResistanceUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty resistance.
        /// </summary>
        public static new Resistance Parse(string value, string unit)
        {
            return new Resistance(ParseValue(value), ResistanceUnit.Parse(unit));
        }

        public static new Resistance Parse(string value, Unit unit)
        {
            return new Resistance(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Resistance result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Resistance result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same resistance in another unit; empty when the unit is no resistance unit.
        /// </summary>
        public new Resistance ToUnit(Unit unit)
        {
            return (Resistance)base.ToUnit(unit);
        }

        public new Resistance ToUnit_Span(Unit unit)
        {
            return (Resistance)base.ToUnit_Span(unit);
        }

        public static Resistance ConvertTo(Resistance value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
