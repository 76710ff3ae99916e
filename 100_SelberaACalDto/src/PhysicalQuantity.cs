/*
 * Pairs a double value with a Unit and provides comparison, arithmetic, parsing, formatting and
 * unit conversion. Every comparison and the + and - operators first reject empty operands (a NaN
 * value or an empty unit) and units with no shared base, throwing CalculateException. They then
 * convert the right operand into the left operand's unit with UnitConverter.Transfer and work on
 * plain doubles. Equals and CompareTo route through these operators, so they throw in the same
 * cases. Parse and TryParse look units up by name through Unit.Parse and turn unreadable numbers
 * into NaN, which IsEmpty then reports.
 */
namespace Selbera.ACal.Dto
{
    using System;
    /// <summary>
    /// 物理量结构。
    /// </summary>
    [Serializable]
    public struct PhysicalQuantity : IComparable, IFormattable, IComparable<PhysicalQuantity>, IEquatable<PhysicalQuantity>
    {
        /// <summary>
        /// 数值。
        /// </summary>
        private double _value;
        /// <summary>
        /// 单位。
        /// </summary>
        private Unit _unit;
        /// <summary>
        /// 构造PhysicalQuantity结构。
        /// </summary>
        /// <param name="value">数值。</param>
        /// <param name="unit">单位。</param>
        public PhysicalQuantity(double value, Unit unit)
        {
            this._value = value;
            this._unit = unit;
        }
        /// <summary>
        /// 物理量值。
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
        /// <summary>
        /// 物理量单位。
        /// </summary>
        public Unit Unit
        {
            get { return _unit; }
            set { _unit = value; }
        }
        /// <summary>
        /// Uses NaN and Unit.unknown, each of which alone makes IsEmpty true.
        /// </summary>
        public static PhysicalQuantity Empty
        {
            get { return new PhysicalQuantity(double.NaN, Unit.unknown); }
        }
        public static bool operator !=(PhysicalQuantity left, PhysicalQuantity right)
        {
            // Defined as the negation of ==, so it throws on the same empty or unbridged operands.
            return (!(left == right));
        }

        public static bool operator <(PhysicalQuantity left, PhysicalQuantity right)
        {
            // Empty operands are rejected before conversion, so a NaN value or an unknown unit
            // never reaches UnitConverter.
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            // HasBridge walks both units' reference chains through GetBaseID, which can itself
            // throw UnitException on a cycle.
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            // Right is converted into left's unit. Transfer reduces both units to their shared
            // base, so this works across multi-step reference chains.
            var temp = UnitConverter.Transfer(right.Value, right.Unit,
                                   left.Unit);
            return left.Value < temp;
        }

        public static bool operator <=(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value <= temp;
        }

        public static bool operator ==(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit,
                                   left.Unit);
            // Equality uses an absolute tolerance of 0.000001 in the left unit. If left is 2 and
            // right converts to 2.0000005, the difference of 5e-7 counts as equal. The tolerance
            // does not scale with the magnitude or the unit.
            return Math.Abs(left._value - temp) < 0.000001;
        }

        public static bool operator >(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value > temp;
        }

        public static bool operator >=(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit, left.Unit);
            return left.Value >= temp;
        }

        public static PhysicalQuantity operator -(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit,
                                   left.Unit);
            // The result keeps the left unit: 1.5 in unit L minus a right operand that converts to
            // 0.5 in L gives 1.0 in L.
            return new PhysicalQuantity(left.Value - temp, left.Unit);
        }

        public static PhysicalQuantity operator +(PhysicalQuantity left, PhysicalQuantity right)
        {
            if (left.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} is illegal!", left.ToString()));
            if (right.IsEmpty())
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} is illegal!", right.ToString()));
            if (!UnitConverter.HasBridge(left.Unit, right.Unit))
                throw new Exceptions.CalculateException(string.Format("Can't calculate! {0} and {1} are different!", left.ToString(), right.ToString()));
            var temp = UnitConverter.Transfer(right.Value, right.Unit,
                                   left.Unit);
            // The sum is likewise in left's unit, so a + b and b + a agree in magnitude only after
            // conversion to a common unit.
            return new PhysicalQuantity(left.Value + temp, left.Unit);
        }

        /// <summary>
        /// No empty check: a NaN value stays NaN and the unit is kept unchanged.
        /// </summary>
        public static PhysicalQuantity Abs(PhysicalQuantity value)
        {
            return new PhysicalQuantity(Math.Abs(value.Value), value.Unit);
        }

        #region IComparable 成员

        public int CompareTo(object value)
        {
            // Any argument that is not a PhysicalQuantity, including null, returns -1 instead of
            // throwing.
            if (value is PhysicalQuantity)
            {
                PhysicalQuantity pq = (PhysicalQuantity)value;
                if (this < pq)
                    return -1;
                else if (this > pq)
                    return 1;
                else
                    return 0;
            }
            else
                return -1;
        }

        #endregion
        #region IComparable<PhysicalQuantity> 成员

        public int CompareTo(PhysicalQuantity value)
        {
            // Returns 0 only when neither < nor > holds. Two values that == treats as equal within
            // tolerance, but that differ slightly, still compare as -1 or 1.
            if (this < value)
                return -1;
            else if (this > value)
                return 1;
            else
                return 0;
        }

        #endregion

        #region IEquatable<PhysicalQuantity> 成员

        /// <summary>
        /// Delegates to ==, so equality here also throws for empty or unbridged quantities instead
        /// of returning false.
        /// </summary>
        public bool Equals(PhysicalQuantity obj)
        {
            PhysicalQuantity temp = obj;
            return (temp == this);
        }

        #endregion

        #region IEquatable<PhysicalQuantity> 成员

        public override bool Equals(object obj)
        {
            // Objects of other types, and null, give false without reaching ==.
            if (obj is PhysicalQuantity)
            {
                PhysicalQuantity pq = (PhysicalQuantity)obj;
                return (pq == this);
            }
            else
                return false;
        }

        #endregion

        public override int GetHashCode()
        {
            // Equality is tolerance-based and spans convertible units, so no value-derived hash
            // can stay consistent with ==; all quantities share one hash code.
            return 0;
        }

        public bool IsEmpty()
        {
            // Unit.IsEmpty also covers Unit.unknown, because its value exceeds 0xFFFE.
            return double.IsNaN(Value) || Unit.IsEmpty();
        }

        public static bool IsEmpty(PhysicalQuantity value)
        {
            return value.IsEmpty();
        }

        public static PhysicalQuantity Parse(string value, string unit)
        {
            // An unrecognised unit name yields Unit.unknown, which makes the result empty even
            // when the number parses.
            return Parse(value, Dto.Unit.Parse(unit));
        }

        public static PhysicalQuantity Parse(double value, string unit)
        {
            return new PhysicalQuantity(value, Dto.Unit.Parse(unit));
        }

        public static PhysicalQuantity Parse(string value, Unit unit)
        {
            double temp = double.NaN;
            // Null or empty text is not an error; it yields a NaN quantity, which IsEmpty reports.
            if (string.IsNullOrEmpty(value))
                return new PhysicalQuantity(double.NaN, unit);
            // InvariantCulture with NumberStyles.Any accepts forms such as "1,000.5" (read as
            // 1000.5) or "1e3", whatever the current culture is.
            if (!double.TryParse(value,
                                System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture,
                                out temp))
                temp = double.NaN;
            return new PhysicalQuantity(temp, unit);
        }

        public static PhysicalQuantity Parse(double value, Unit unit)
        {
            return new PhysicalQuantity(value, unit);
        }

        public override string ToString()
        {
            // The value is formatted with the current culture and followed by a space and the
            // unit's Display text.
            return _value.ToString() + " " + _unit.ToString();
        }

        public string ToString(IFormatProvider provider)
        {
            // Only the number uses the provider; the unit text is the same Display string in every
            // overload.
            return _value.ToString(provider) + " " + _unit.ToString();
        }

        public string ToString(string format)
        {
            return _value.ToString(format) + " " + _unit.ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider) + " " + _unit.ToString();
        }

        public static bool TryParse(string value, string unit, out PhysicalQuantity result)
        {
            // result is assigned even when false is returned, and in that case holds the empty
            // quantity.
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }

        public static bool TryParse(double value, string unit, out PhysicalQuantity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }

        public static bool TryParse(string value, Unit unit, out PhysicalQuantity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }

        public static bool TryParse(double value, Unit unit, out PhysicalQuantity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty()) return false;
            return true;
        }
        public PhysicalQuantity ToUnit(Unit unit)
        {
            // An empty quantity skips the bridge check. A NaN value is just relabelled with the
            // target unit, while a real number with an empty unit comes back unchanged.
            if (this.IsEmpty())
            {
                if (double.IsNaN(Value))
                    return new PhysicalQuantity(double.NaN, unit);
                else
                    return this;
            }
            // Units whose reference chains end at different bases cannot be converted and raise
            // CalculateException.
            if (!UnitConverter.HasBridge(this.Unit, unit))
                throw new Exceptions.CalculateException(string.Format("Can't compare! {0} and {1} are different!", this.Unit.ToString(), unit.ToString()));
            return new PhysicalQuantity(UnitConverter.Transfer(Value, this.Unit, unit), unit);
        }

        public static PhysicalQuantity ConvertTo(PhysicalQuantity oldValue, Unit unit)
        {
            // Static form of ToUnit, with the same empty handling and exceptions.
            return oldValue.ToUnit(unit);
        }
    }
}
