using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// A pressure.
    /// </summary>
    [Serializable]
    public class Pressure : PhysicalQuantity
    {
        public Pressure()
        {
        }

        /// <summary>
        /// A unit that is no pressure unit gives an empty pressure.
        /// </summary>
        public Pressure(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new Pressure Empty
        {
            get { return new Pressure(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return PressureUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Pressure(value, unit);
        }

        public static new Pressure Parse(double value, Unit unit)
        {
            return new Pressure(value, unit);
        }

        public static new Pressure Parse(double value, string unit)
        {
            return new Pressure(value, PressureUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty pressure.
        /// </summary>
        public static new Pressure Parse(string value, string unit)
        {
            return new Pressure(ParseValue(value), PressureUnit.Parse(unit));
        }

        public static new Pressure Parse(string value, Unit unit)
        {
            return new Pressure(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out Pressure result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out Pressure result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same pressure in another unit; empty when the unit is no pressure unit.
        /// </summary>
        public new Pressure ToUnit(Unit unit)
        {
            return (Pressure)base.ToUnit(unit);
        }

        public new Pressure ToUnit_Span(Unit unit)
        {
            return (Pressure)base.ToUnit_Span(unit);
        }

        /// <summary>
        /// Reads a pressure written as a number followed by its unit ("100 kPa", "100kPa",
        /// "100,kPa"); an empty pressure when the text holds no number or no pressure unit.
        /// </summary>
        public static Pressure Parse(string text)
        {
            double value;
            string unit;
            SplitText(text, out value, out unit);
            return new Pressure(value, PressureUnit.Parse(unit));
        }

        public static Pressure ConvertTo(Pressure value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
