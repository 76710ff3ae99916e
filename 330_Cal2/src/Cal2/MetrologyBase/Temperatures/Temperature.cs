/*
 * Represents a temperature as a PhysicalQuantity restricted to the temperature unit collection,
 * with NaN and an unknown unit as the empty value. The Parse and TryParse overloads funnel into
 * the constructor, which replaces any unit outside the collection with Unit.unknown, and the
 * string overloads map blank or unparsable text to NaN. ToXmasValue and the Parse overload taking
 * a Selbera temperature convert to and from that library's own temperature type.
 */
using System;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 温度物理量
    /// </summary>
    [Serializable]
    public class Temperature : PhysicalQuantity
    {
        /// <summary>
        /// 不存在的温度
        /// </summary>
        public static Temperature Empty
        {
            // Each read builds a new instance.
            get { return new Temperature(double.NaN, Unit.unknown); }
        }

        /// <summary>
        /// 温度单位集合对象
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get { return TemperatureUnitCollection.Units; }
        }

        /// <summary>
        /// 初始化一个新的温度物理量对象
        /// </summary>
        public Temperature()
        {
        }

        /// <summary>
        /// 初始化一个新的温度物理量对象
        /// </summary>
        /// <param name="value">数值</param>
        /// <param name="unit">单位</param>
        public Temperature(double value, Unit unit)
        {
            this._value = value;

            // Only units in the temperature collection are kept; any other unit becomes
            // Unit.unknown while the value is still stored.
            if (this.UnitCollection.Contains(unit)) this._unit = unit; else this._unit = Unit.unknown;
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }
        /// <summary>
        /// 获取温度单位集合对象
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get
            {
                return UnitCollectionInstance;
            }
        }

        public static Temperature Parse(string value, string unit)
        {
            return Parse(value, Unit.Parse(unit));
        }
        public static Temperature Parse(double value, string unit)
        {
            return new Temperature(value, Unit.Parse(unit));
        }
        public static Temperature Parse(string value, Unit unit)
        {
            double v = double.NaN;

            if (string.IsNullOrEmpty(value))
                return new Temperature(double.NaN, unit);

            // Invariant culture fixes '.' as the decimal point, so "12.5" gives 12.5, while
            // unparsable text such as "abc" gives NaN rather than an exception.
            if (!double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out v)) v = double.NaN;

            return new Temperature(v, unit);
        }

        public static Temperature Parse(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        public static bool TryParse(string value, string unit, out Temperature result)
        {
            result = Parse(value, unit);

            // result is assigned even when false is returned; false means the parsed temperature
            // reports IsEmpty.
            if (result.IsEmpty()) return false; else return true;
        }
        public static bool TryParse(double value, string unit, out Temperature result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty()) return false; else return true;
        }

        public static bool TryParse(string value, Unit unit, out Temperature result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty()) return false; else return true;
        }

        public static bool TryParse(double value, Unit unit, out Temperature result)
        {
            result = Parse(value, unit);

            if (result.IsEmpty()) return false; else return true;
        }

        public new Temperature ToUnit(Unit unit)
        {
            // The base result is cast with as, so a result that is not a Temperature comes back as
            // null.
            return base.ToOtherUnit(unit) as Temperature;
        }

        public new Temperature ToUnit_Span(Unit unit)
        {
            return base.ToOtherUnit_Span(unit) as Temperature;
        }

        public Selbera.Domain.Thermology.Temperature ToXmasValue()
        {
            // An empty temperature maps to the library's Empty value instead of copying NaN and
            // the unit.
            if (this.IsEmpty())
                return Selbera.Domain.Thermology.Temperature.Empty;

                return new Selbera.Domain.Thermology.Temperature(this.Value, this.Unit);
        }

        public static Temperature Parse(Selbera.Domain.Thermology.Temperature t)
        {
            return new Temperature(t.Value, t.Unit);
        }

        public bool IsNear(Temperature t,Temperature diff)
        {
            // An inclusive band on raw values with no unit conversion, so both arguments must use
            // this temperature's unit; for example Value 20.3, t 20 and diff 0.5 give 19.5 ≤ 20.3
            // ≤ 20.5, true, and a NaN anywhere gives false.
            return t.Value - diff.Value <= Value && Value <= t.Value + diff.Value;
        }
    }
}
