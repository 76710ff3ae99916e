using System;
using System.Globalization;
using Selbera.Exceptions.Domain;

namespace Selbera.Domain
{
    /// <summary>
    /// A number with its unit. A NaN value or an empty unit makes the quantity empty. The typed
    /// quantities (Temperature, Pressure, Voltage, ...) accept only the units of their own unit
    /// collection and turn any other unit into <see cref="Domain.Unit.unknown"/>; this base type
    /// accepts every unit.
    /// </summary>
    [Serializable]
    public class PhysicalQuantity : IPhysicalQuantity, IComparable, IComparable<PhysicalQuantity>, IEquatable<PhysicalQuantity>, IFormattable
    {
        protected double _value = double.NaN;
        protected Unit _unit = Unit.unknown;

        public PhysicalQuantity()
        {
        }

        public PhysicalQuantity(double value, Unit unit)
        {
            _value = value;
            _unit = Accepts(unit) ? unit : Unit.unknown;
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        /// <summary>
        /// The units this kind of quantity accepts; null (every unit) for the base type.
        /// </summary>
        public virtual DomainUnitCollectionBase UnitCollection
        {
            get { return null; }
        }

        public static PhysicalQuantity Empty
        {
            get { return new PhysicalQuantity(double.NaN, Unit.unknown); }
        }

        /// <summary>
        /// Builds a quantity of the same kind as this one.
        /// </summary>
        public virtual PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new PhysicalQuantity(value, unit);
        }

        private bool Accepts(Unit unit)
        {
            if ((object)unit == null)
                return false;
            DomainUnitCollectionBase collection = UnitCollection;
            return collection == null || collection.Contains(unit);
        }

        public virtual bool IsEmpty()
        {
            return double.IsNaN(_value) || Unit.IsEmpty(_unit);
        }

        public static bool IsEmpty(PhysicalQuantity value)
        {
            return (object)value == null || value.IsEmpty();
        }

        public static PhysicalQuantity Parse(double value, Unit unit)
        {
            return new PhysicalQuantity(value, unit);
        }

        public static PhysicalQuantity Parse(double value, string unit)
        {
            return new PhysicalQuantity(value, Unit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives NaN.
        /// </summary>
        public static PhysicalQuantity Parse(string value, string unit)
        {
            return new PhysicalQuantity(ParseValue(value), Unit.Parse(unit));
        }

        public static PhysicalQuantity Parse(string value, Unit unit)
        {
            return new PhysicalQuantity(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out PhysicalQuantity result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// Splits text written as a number followed by its unit ("100 kPa", "100kPa", "100,kPa")
        /// into both; false when the text starts with no number.
        /// </summary>
        public static bool SplitText(string text, out double value, out string unit)
        {
            value = double.NaN;
            unit = string.Empty;
            if (string.IsNullOrEmpty(text))
                return false;
            text = text.Trim();
            int i = 0;
            while (i < text.Length && (char.IsDigit(text[i]) || "+-.eE".IndexOf(text[i]) >= 0))
                i++;
            // An exponent letter directly followed by the unit ("1e" of "1ebar") is not a number.
            while (i > 0 && (text[i - 1] == 'e' || text[i - 1] == 'E'))
                i--;
            value = ParseValue(text.Substring(0, i));
            unit = text.Substring(i).Trim(' ', ',', ';', '\t');
            return !double.IsNaN(value);
        }

        protected static double ParseValue(string value)
        {
            double result;
            if (string.IsNullOrEmpty(value) || !double.TryParse(value.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                return double.NaN;
            return result;
        }

        /// <summary>
        /// The same quantity in another unit; empty when this one is empty or the unit does not
        /// convert (a temperature into a pressure unit).
        /// </summary>
        public PhysicalQuantity ToUnit(Unit unit)
        {
            if (IsEmpty() || !Accepts(unit) || !UnitConverter.HasBridge(_unit, unit))
                return CreateInstance(double.NaN, Unit.unknown);
            return CreateInstance(UnitConverter.Transfer(_value, _unit, unit), unit);
        }

        /// <summary>
        /// Converts this quantity as a difference (offsets drop out): 1 K of span is 1.8 ℉.
        /// </summary>
        public PhysicalQuantity ToUnit_Span(Unit unit)
        {
            if (IsEmpty() || !Accepts(unit) || !UnitConverter.HasBridge(_unit, unit))
                return CreateInstance(double.NaN, Unit.unknown);
            return CreateInstance(UnitConverter.Transfer_Span(_value, _unit, unit), unit);
        }

        public static PhysicalQuantity ConvertTo(PhysicalQuantity value, Unit unit)
        {
            return value.ToUnit(unit);
        }

        /// <summary>
        /// The right operand in the left one's unit; throws when either is empty or the units
        /// do not convert.
        /// </summary>
        private static double RightInLeftUnit(PhysicalQuantity left, PhysicalQuantity right)
        {
            if ((object)left == null || (object)right == null)
                throw new CalculateException("Can't calculate! One of them is null");
            if (left.IsEmpty() || right.IsEmpty())
                throw new CalculateException(string.Format("Can't calculate! {0} is empty", left.IsEmpty() ? "left" : "right"));
            if (!UnitConverter.HasBridge(left._unit, right._unit))
                throw new CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left, right));
            return UnitConverter.Transfer(right._value, right._unit, left._unit);
        }

        /// <summary>
        /// Equal when both are null or empty, or when the right one converted into the left one's
        /// unit differs by less than 1E-9; quantities whose units do not convert are unequal.
        /// </summary>
        public static bool operator ==(PhysicalQuantity left, PhysicalQuantity right)
        {
            if ((object)left == null || (object)right == null)
                return (object)left == null && (object)right == null;
            if (left.IsEmpty() || right.IsEmpty())
                return left.IsEmpty() && right.IsEmpty();
            if (!UnitConverter.HasBridge(left._unit, right._unit))
                return false;
            return Math.Abs(left._value - UnitConverter.Transfer(right._value, right._unit, left._unit)) < 1E-9;
        }

        public static bool operator !=(PhysicalQuantity left, PhysicalQuantity right)
        {
            return !(left == right);
        }

        public static bool operator <(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left._value < RightInLeftUnit(left, right);
        }

        public static bool operator >(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left._value > RightInLeftUnit(left, right);
        }

        public static bool operator <=(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left._value <= RightInLeftUnit(left, right);
        }

        public static bool operator >=(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left._value >= RightInLeftUnit(left, right);
        }

        /// <summary>
        /// The sum in the left operand's unit and kind.
        /// </summary>
        public static PhysicalQuantity operator +(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left.CreateInstance(left._value + RightInLeftUnit(left, right), left._unit);
        }

        public static PhysicalQuantity operator -(PhysicalQuantity left, PhysicalQuantity right)
        {
            return left.CreateInstance(left._value - RightInLeftUnit(left, right), left._unit);
        }

        public int CompareTo(PhysicalQuantity other)
        {
            if (this == other)
                return 0;
            return this < other ? -1 : 1;
        }

        /// <summary>
        /// Anything that is no quantity sorts before this one.
        /// </summary>
        public int CompareTo(object obj)
        {
            PhysicalQuantity other = obj as PhysicalQuantity;
            return (object)other == null ? 1 : CompareTo(other);
        }

        public bool Equals(PhysicalQuantity other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            PhysicalQuantity other = obj as PhysicalQuantity;
            return (object)other != null && this == other;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode() ^ (_unit == null ? 0 : _unit.GetHashCode());
        }

        /// <summary>
        /// The value followed by the unit, e.g. "20℃"; an empty quantity gives an empty string.
        /// </summary>
        public override string ToString()
        {
            if (IsEmpty())
                return string.Empty;
            return _value.ToString(CultureInfo.CurrentCulture) + _unit.Display;
        }

        public string ToString(string format)
        {
            return ToString(format, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (IsEmpty())
                return string.Empty;
            return _value.ToString(format, formatProvider) + _unit.Display;
        }
    }
}
