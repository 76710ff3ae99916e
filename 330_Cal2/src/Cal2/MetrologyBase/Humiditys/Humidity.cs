/*
 * Holds a humidity value and a unit from HumidityUnitCollection, on top of PhysicalQuantity. A
 * unit outside that collection is stored as Unit.unknown, and the single-value constructor
 * defaults to HumidityUnit.RH. The Parse overloads take a string or double value together with a
 * Unit or unit text. Number text that is null, empty or not numeric under the invariant culture
 * becomes NaN instead of raising an exception. Each TryParse calls the matching Parse, assigns the
 * out value in every case, and returns false when the result reports IsEmpty.
 */
using System;
using System.Linq;
using Selbera.Domain;
using Selbera.Domain.Thermology;
using System.Globalization;

namespace Cal2.MetrologyBase.Humiditys
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Cal2 能夠吃的濕度性質的物理量.
    /// </summary>    
    [Serializable()]
    public class Humidity : PhysicalQuantity
    {
        /// <summary>
        /// Humidity Empty 物件.
        /// </summary>
        public static Humidity Empty
        {
            get
            {
                // Each read builds a new NaN instance with Unit.unknown, so callers can change it
                // without affecting anyone else.
                return new Humidity(Double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 所有濕度物理量的 Unit 集合.
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                // Shared by every Humidity, and used by the constructor to accept or reject a
                // unit.
                return HumidityUnitCollection.Units;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public Humidity()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        public Humidity(double value)
            : this(value, HumidityUnit.RH)
        {
            this._value = value;
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Humidity(double value, Unit unit)
        {
            this._value = value;
            // A unit outside the humidity collection is not an error; it is kept as Unit.unknown.
            if (UnitCollection.Contains(unit))
                this._unit = unit;
            else
                this._unit = Unit.unknown;
        }

        /// <summary>
        /// 建立一個新的 Humidity 物件實體, 給內部呼叫使用.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            // Base-class code calls this to build results of the concrete type, so the same unit
            // check applies.
            return new Humidity(value, unit);
        }

        /// <summary>
        /// 所屬的 Unit 集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Humidity.UnitCollectionInstance; }
        }

        #region Parse & TryParse Method ------------------------------
        public static Humidity Parse(string value, string unit)
        {
            // Unit.Parse resolves the unit text first, then the string/Unit overload below handles
            // the number.
            return Parse(value, Unit.Parse(unit));
        }

        public static Humidity Parse(double value, string unit)
        {
            return new Humidity(value, Unit.Parse(unit));
        }

        public static Humidity Parse(string value, Unit unit)
        {
            double v = double.NaN;

            // A null or empty value short-circuits to NaN but keeps the unit as given.
            if (String.IsNullOrEmpty(value))
                return new Humidity(Double.NaN, unit);

            // The invariant culture fixes the decimal point: "45.5" reads as 45.5 even on a
            // machine whose culture uses a comma. Text such as "abc" fails and leaves NaN.
            if (!Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out v))
                v = double.NaN;

            return new Humidity(v, unit);
        }

        public static Humidity Parse(double value, Unit unit)
        {
            return new Humidity(value, unit);
        }

        public static bool TryParse(string value, string unit, out Humidity result)
        {
            result = Parse(value, unit);
            // Failure is decided by the base IsEmpty check on the built object, not by the number
            // parse alone.
            if (result.IsEmpty())
                return false;

            return true;
        }

        public static bool TryParse(double value, string unit, out Humidity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }

        public static bool TryParse(string value, Unit unit, out Humidity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        public static bool TryParse(double value, Unit unit, out Humidity result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        #endregion
    }
}
