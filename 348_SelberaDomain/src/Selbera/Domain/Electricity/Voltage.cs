using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// A voltage.
    /// </summary>
    [Serializable]
    public class Voltage : PhysicalQuantity
    {
        public Voltage()
        {
        }

        /// <summary>
        /// A unit that is no voltage unit gives an empty voltage.
        /// </summary>
        public Voltage(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Voltage Empty
        {
            get { return new Voltage(double.NaN, Unit.unknown); }
        }

        /// <summary>
        /// A reading the instrument flags as beyond its range (positive infinity, in V).
        /// </summary>
        public static Voltage OverVoltage
        {
            get { return new Voltage(double.PositiveInfinity, VoltageUnit.V); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return VoltageUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Voltage(value, unit);
        }

        public static new Voltage Parse(double value, Unit unit)
        {
            return new Voltage(value, unit);
        }

        public static new Voltage Parse(double value, string unit)
        {
            return new Voltage(value, VoltageUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty voltage.
        /// </summary>
        public static new Voltage Parse(string value, string unit)
        {
            return new Voltage(ParseValue(value), VoltageUnit.Parse(unit));
        }

        public static new Voltage Parse(string value, Unit unit)
        {
            return new Voltage(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Voltage result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Voltage result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same voltage in another unit; empty when the unit is no voltage unit.
        /// </summary>
        public new Voltage ToUnit(Unit unit)
        {
            return (Voltage)base.ToUnit(unit);
        }

        public new Voltage ToUnit_Span(Unit unit)
        {
            return (Voltage)base.ToUnit_Span(unit);
        }

        public static Voltage ConvertTo(Voltage value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
