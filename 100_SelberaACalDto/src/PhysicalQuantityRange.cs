/*
 * Describes a span between two doubles that share one Unit, and exposes them as PhysicalQuantity
 * bounds for containment tests, comparison and conversion. Stored bounds are not ordered: GetUpper
 * and GetLower return them sorted, while Contains, IsDoubleRange and the operators use them as
 * stored. A range is empty when either bound is NaN or has an empty unit, and also when it is
 * (0～0). Empty ranges format as an empty string and keep their values under ToUnit. Equality goes
 * through PhysicalQuantity ==, so it inherits that operator's unit conversion, tolerance and
 * exceptions.
 */
namespace Selbera.ACal.Dto
{
    using System;
    /// <summary>
    /// 物理量范围结构。
    /// </summary>
    [Serializable]
    public struct PhysicalQuantityRange : IFormattable, IEquatable<PhysicalQuantityRange>
    {
        /// <summary>
        /// 上限值。
        /// </summary>
        private double _upperValue;
        /// <summary>
        /// 下限值。
        /// </summary>
        private double _lowerValue;
        /// <summary>
        /// 单位。
        /// </summary>
        private Unit _unit;
        public PhysicalQuantityRange(double down, double up, Unit unit)
        {
            _lowerValue = down;
            _upperValue = up;
            _unit = unit;
        }
        public PhysicalQuantityRange(PhysicalQuantity down, PhysicalQuantity up)
        {
            // Unit == compares only Value and Display, so bounds with matching id and text skip
            // conversion.
            if (down.Unit == up.Unit)
            {
                _lowerValue = down.Value;
                _upperValue = up.Value;
                _unit = up.Unit;
            }
            else
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    // The upper bound is converted into the lower bound's unit, which becomes the
                    // range's unit.
                    var temp = up.ToUnit(down.Unit);
                    _lowerValue = down.Value;
                    _upperValue = temp.Value;
                    _unit = temp.Unit;
                }
                else
                {
                    // Units with no common base produce the same NaN and unknown-unit state as
                    // Empty instead of throwing.
                    _lowerValue = double.NaN;
                    _upperValue = double.NaN;
                    _unit = Unit.unknown;
                }
            }
        }
        /// <summary>
        /// 上限值。
        /// </summary>
        public double UpperValue
        {
            get { return _upperValue; }
            set { _upperValue = value; }
        }
        /// <summary>
        /// 下限值。
        /// </summary>
        public double LowerValue
        {
            get { return _lowerValue; }
            set { _lowerValue = value; }
        }
        /// <summary>
        /// 单位。
        /// </summary>
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public PhysicalQuantity Upper
        {
            get { return new PhysicalQuantity(_upperValue, _unit); }
        }

        [Newtonsoft.Json.JsonIgnore]
        public PhysicalQuantity Lower
        {
            get { return new PhysicalQuantity(_lowerValue, _unit); }
        }

        public static PhysicalQuantityRange Empty
        {
            get { return new PhysicalQuantityRange(double.NaN, double.NaN, Unit.unknown); }
        }

        public Dto.Data.RangeTye RangeType
        {
            get
            {
                // Classified on the stored bounds: (0～10) is Positive, and (-5～0) is Negative
                // because the first test fails on -5. (-5～10) is Compound, and (0～0) is empty and
                // therefore Unknown.
                if (this.IsEmpty())
                    return Dto.Data.RangeTye.Unknown;
                else if (LowerValue >= 0 && UpperValue >= 0)
                {
                    return Dto.Data.RangeTye.Positive;
                }
                else if (LowerValue <= 0 && UpperValue <= 0)
                {
                    return Dto.Data.RangeTye.Negative;
                }
                else
                {
                    return Dto.Data.RangeTye.Compound;
                }
            }
        }
        public static bool operator ==(PhysicalQuantityRange r1, PhysicalQuantityRange r2)
        {
            // Each bound is compared with PhysicalQuantity ==, within 0.000001 and across
            // convertible units. A range with a NaN bound or an unknown unit makes this throw
            // CalculateException.
            return ((r1.Lower == r2.Lower) && (r1.Upper == r2.Upper));
        }

        public static bool operator !=(PhysicalQuantityRange r1, PhysicalQuantityRange r2)
        {
            return ((r1.Lower != r2.Lower) || (r1.Upper != r2.Upper));
        }

        public bool Contains(PhysicalQuantityRange r)
        {
            // The other range must lie within this one at both ends, inclusively; its bounds may
            // be in another convertible unit.
            return ((Lower <= r.Lower) && (Upper >= r.Upper));
        }

        public bool Contains(PhysicalQuantity p)
        {
            // Inclusive at both ends: (0～10) contains 0 and 10. Bounds are used as stored, so a
            // reversed range such as (10～0) contains no quantity.
            return ((Lower <= p) && (Upper >= p));
        }

        public double GetSpan()
        {
            if (IsEmpty())
                return 0;
            // The absolute difference makes the span independent of bound order: (10～2) and (2～10)
            // both give 8.
            return Math.Abs(Upper.Value - Lower.Value);
        }

        /// <summary>
        /// 获得此物理量范围的上限，上限值永远大于等于下限值
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity GetUpper()
        {
            // For reversed bounds such as Lower 10 and Upper 2, this returns the stored Lower
            // (10). When the bounds are equal, Lower is returned.
            if (UpperValue > LowerValue)
            {
                return Upper;
            }
            else
            {
                return Lower;
            }
        }

        /// <summary>
        /// 获得此物理量范围的下限，下限值永远小于等于上限值
        /// </summary>
        /// <returns></returns>
        public PhysicalQuantity GetLower()
        {
            if (UpperValue < LowerValue)
            {
                return Upper;
            }
            else
            {
                return Lower;
            }
        }

        public bool IsWithin90(double p)
        {
            // p is a raw number in the range's own unit. It is checked against the sorted bounds,
            // with each side away from zero shrunk to 90%. So (0～100) accepts 0 to 90, (-100～0)
            // accepts -90 to 0, and (-50～100) accepts -45 to 90.
            if (GetLower().Value >= 0)
            {
                return p >= GetLower().Value && p <= GetUpper().Value * 0.9;
            }
            else if (GetUpper().Value <= 0)
            {
                return p >= GetLower().Value * 0.9 && p <= GetUpper().Value;
            }
            else if (GetLower().Value < 0 && GetUpper().Value > 0)
            {
                return p >= GetLower().Value * 0.9 && p <= GetUpper().Value * 0.9;
            }
            // Reached only when a bound is NaN, because for real numbers one of the three branches
            // always matches.
            return true;
        }

        public bool IsDoubleRange()
        {
            // Uses the stored bounds, so (10～-5) is not a double range even though it spans zero.
            return Upper.Value > 0 && Lower.Value < 0;
        }

        #region IEquatable<PhysicalQuantityRange> 成员

        public bool Equals(PhysicalQuantityRange obj)
        {
            PhysicalQuantityRange temp = obj;
            return (temp == this);
        }

        #endregion

        #region IEquatable<PhysicalQuantityRange> 成员

        public override bool Equals(object obj)
        {
            if (obj is PhysicalQuantityRange)
            {
                PhysicalQuantityRange r = (PhysicalQuantityRange)obj;
                bool temp = (r == this);
                return temp;
            }
            else
                return false;
        }

        #endregion

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool IsEmpty()
        {
            // Besides ranges with NaN or empty-unit bounds, a range whose two values are both
            // exactly 0 also counts as empty.
            return (Lower.IsEmpty()
                    || Upper.IsEmpty()
                    || (_lowerValue == _upperValue && _lowerValue == 0));
        }

        public static bool IsEmpty(PhysicalQuantityRange range)
        {
            return range.IsEmpty();
        }

        public override string ToString()
        {
            if (IsEmpty())
                return string.Empty;
            // Formats as "(0～10)" followed by the unit's Display text, with a full-width tilde
            // between the bounds and numbers in the current culture.
            return string.Format("({0}～{1}){2}", _lowerValue, _upperValue, _unit);
        }

        public string ToString(IFormatProvider provider)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(provider), _upperValue.ToString(provider), _unit);
        }

        public string ToString(string format)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format), _upperValue.ToString(format), _unit);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            if (IsEmpty())
                return string.Empty;
            return string.Format("({0}～{1}){2}", _lowerValue.ToString(format, provider), _upperValue.ToString(format, provider), _unit);
        }

        public PhysicalQuantityRange ToUnit(Unit unit)
        {
            if (this.IsEmpty())
            {
                // Empty ranges, including (0～0), are returned in their original unit without a
                // bridge check.
                return this;
            }
            if (!UnitConverter.HasBridge(this.Upper.Unit, unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
            // Both bounds are converted first, so the two-quantity constructor sees equal units
            // and keeps the target unit.
            return new PhysicalQuantityRange(Lower.ToUnit(unit), Upper.ToUnit(unit));
        }
        public static PhysicalQuantityRange ConvertTo(PhysicalQuantityRange range, Unit unit)
        {
            return range.ToUnit(unit);
        }

    }
}
