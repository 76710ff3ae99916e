using System;
using System.Globalization;

namespace Selbera.Domain
{
    /// <summary>
    /// A span of a quantity between a lower and an upper bound in one unit. The typed ranges
    /// (TemperatureRange, PressureRange, ...) build their bounds as their own quantity, so a unit
    /// foreign to the quantity gives an empty range.
    /// </summary>
    [Serializable]
    public class PhysicalQuantityRange : IFormattable, IEquatable<PhysicalQuantityRange>
    {
        private PhysicalQuantity _lower;
        private PhysicalQuantity _upper;

        public PhysicalQuantityRange()
        {
            _lower = CreateQuantity(double.NaN, Unit.unknown);
            _upper = CreateQuantity(double.NaN, Unit.unknown);
        }

        /// <summary>
        /// A new empty range (both bounds unknown).
        /// </summary>
        public static PhysicalQuantityRange Empty
        {
            get { return new PhysicalQuantityRange(); }
        }

        public PhysicalQuantityRange(double lower, double upper, Unit unit)
        {
            _lower = CreateQuantity(lower, unit);
            _upper = CreateQuantity(upper, unit);
        }

        /// <summary>
        /// The upper bound is taken into the lower bound's unit; bounds whose units do not convert
        /// give an empty range.
        /// </summary>
        public PhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            _lower = CreateQuantity(lower == null ? double.NaN : lower.Value, lower == null ? Unit.unknown : lower.Unit);
            double upperValue = double.NaN;
            if (upper != null && !_lower.IsEmpty() && UnitConverter.HasBridge(upper.Unit, _lower.Unit))
                upperValue = UnitConverter.Transfer(upper.Value, upper.Unit, _lower.Unit);
            _upper = CreateQuantity(upperValue, _lower.Unit);
            if (_upper.IsEmpty())
                _lower = CreateQuantity(double.NaN, Unit.unknown);
        }

        /// <summary>
        /// Builds a bound of this range's quantity.
        /// </summary>
        protected virtual PhysicalQuantity CreateQuantity(double value, Unit unit)
        {
            return new PhysicalQuantity(value, unit);
        }

        /// <summary>
        /// Builds a range of the same kind as this one.
        /// </summary>
        protected virtual PhysicalQuantityRange CreateRange(double lower, double upper, Unit unit)
        {
            return new PhysicalQuantityRange(lower, upper, unit);
        }

        public PhysicalQuantity Lower
        {
            get { return _lower; }
        }

        public PhysicalQuantity Upper
        {
            get { return _upper; }
        }

        /// <summary>
        /// The lower bound's number; setting it keeps the unit.
        /// </summary>
        public double LowerValue
        {
            get { return _lower.Value; }
            set { _lower = CreateQuantity(value, _lower.Unit); }
        }

        /// <summary>
        /// The upper bound's number; setting it keeps the unit.
        /// </summary>
        public double UpperValue
        {
            get { return _upper.Value; }
            set { _upper = CreateQuantity(value, _upper.Unit); }
        }

        /// <summary>
        /// The unit of both bounds; setting it keeps their numbers.
        /// </summary>
        public Unit Unit
        {
            get { return _lower.Unit; }
            set
            {
                _lower = CreateQuantity(_lower.Value, value);
                _upper = CreateQuantity(_upper.Value, value);
            }
        }

        public bool IsEmpty()
        {
            return _lower.IsEmpty() || _upper.IsEmpty();
        }

        public static bool IsEmpty(PhysicalQuantityRange range)
        {
            return (object)range == null || range.IsEmpty();
        }

        /// <summary>
        /// The distance between the bounds (always positive); 0 for an empty range.
        /// </summary>
        public double GetSpan()
        {
            if (IsEmpty())
                return 0;
            return Math.Abs(UpperValue - LowerValue);
        }

        /// <summary>
        /// True when the quantity lies between the bounds, bounds included, after conversion into
        /// the range's unit; an empty range or quantity, or one that does not convert, is outside.
        /// </summary>
        public bool Contains(PhysicalQuantity p)
        {
            if (IsEmpty() || PhysicalQuantity.IsEmpty(p) || !UnitConverter.HasBridge(p.Unit, Unit))
                return false;
            double v = UnitConverter.Transfer(p.Value, p.Unit, Unit);
            return Math.Min(LowerValue, UpperValue) <= v && v <= Math.Max(LowerValue, UpperValue);
        }

        /// <summary>
        /// True when the other range lies wholly inside this one.
        /// </summary>
        public bool Contains(PhysicalQuantityRange r)
        {
            return (object)r != null && Contains(r.Lower) && Contains(r.Upper);
        }

        /// <summary>
        /// True when the range runs from below zero to above zero.
        /// </summary>
        public bool IsDoubleRange()
        {
            return LowerValue < 0 && UpperValue > 0;
        }

        /// <summary>
        /// The range in another unit; empty when the unit does not convert.
        /// </summary>
        public PhysicalQuantityRange ToUnit(Unit unit)
        {
            if (IsEmpty() || !UnitConverter.HasBridge(Unit, unit))
                return CreateRange(double.NaN, double.NaN, Unit.unknown);
            return CreateRange(UnitConverter.Transfer(LowerValue, Unit, unit), UnitConverter.Transfer(UpperValue, Unit, unit), unit);
        }

        /// <summary>
        /// Equal when both bounds are equal (after conversion); two empty ranges are equal.
        /// </summary>
        public static bool operator ==(PhysicalQuantityRange r1, PhysicalQuantityRange r2)
        {
            if ((object)r1 == null || (object)r2 == null)
                return (object)r1 == null && (object)r2 == null;
            if (r1.IsEmpty() || r2.IsEmpty())
                return r1.IsEmpty() && r2.IsEmpty();
            return r1._lower == r2._lower && r1._upper == r2._upper;
        }

        public static bool operator !=(PhysicalQuantityRange r1, PhysicalQuantityRange r2)
        {
            return !(r1 == r2);
        }

        public bool Equals(PhysicalQuantityRange other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            PhysicalQuantityRange other = obj as PhysicalQuantityRange;
            return (object)other != null && this == other;
        }

        public override int GetHashCode()
        {
            return _lower.GetHashCode() ^ _upper.GetHashCode();
        }

        /// <summary>
        /// "(lower~upper)unit", e.g. "(0~100)kPa"; an empty range gives an empty string.
        /// </summary>
        public override string ToString()
        {
            return ToString(null, CultureInfo.CurrentCulture);
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}~{1}){2}", LowerValue.ToString(format, formatProvider), UpperValue.ToString(format, formatProvider), Unit.Display);
        }
    }
}
