using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// A current.
    /// </summary>
    [Serializable]
    public class Current : PhysicalQuantity
    {
        public Current()
        {
        }

        /// <summary>
        /// A unit that is no current unit gives an empty current.
        /// </summary>
        public Current(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Current Empty
        {
            get { return new Current(double.NaN, Unit.unknown); }
        }

        /// <summary>
        /// A reading the instrument flags as beyond its range (positive infinity, in mA).
        /// </summary>
        public static Current OverCurrent
        {
            get { return new Current(double.PositiveInfinity, CurrentUnit.mA); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return CurrentUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Current(value, unit);
        }

        public static new Current Parse(double value, Unit unit)
        {
            return new Current(value, unit);
        }

        public static new Current Parse(double value, string unit)
        {
            return new Current(value, CurrentUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty current.
        /// </summary>
        public static new Current Parse(string value, string unit)
        {
            return new Current(ParseValue(value), CurrentUnit.Parse(unit));
        }

        public static new Current Parse(string value, Unit unit)
        {
            return new Current(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Current result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Current result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same current in another unit; empty when the unit is no current unit.
        /// </summary>
        public new Current ToUnit(Unit unit)
        {
            return (Current)base.ToUnit(unit);
        }

        public new Current ToUnit_Span(Unit unit)
        {
            return (Current)base.ToUnit_Span(unit);
        }

        public static Current ConvertTo(Current value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
