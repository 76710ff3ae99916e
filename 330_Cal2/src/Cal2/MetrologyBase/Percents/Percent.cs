/*
 * Holds a percentage value and a unit from PercentUnitCollection, on top of PhysicalQuantity. The
 * constructor stores Unit.unknown for any unit outside that collection. The Parse overloads take a
 * string or double value together with a Unit or unit text, turning null, empty or non-numeric
 * text into NaN instead of raising an exception. Each TryParse calls the matching Parse, always
 * assigns the out value, and returns false when the result reports IsEmpty. ToUnit narrows the
 * base-class conversion back to Percent.
 */
using System;
using System.Linq;
using System.Globalization;
using Selbera.Comm;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Percent;

namespace Cal2.MetrologyBase.Percents
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// Cal2 能夠吃的百分比性質的物理量.
    /// </summary>    
    [Serializable()]
    public class Percent : PhysicalQuantity
    {
        /// <summary>
        /// Percent Empty 物件.
        /// </summary>
        public static Percent Empty
        {
            get
            {
                // Each read builds a new NaN instance with Unit.unknown, so changing it affects no
                // other caller.
                return new Percent(Double.NaN, Unit.unknown);
            }
        }

        /// <summary>
        /// 所有百分比物理量的 Unit 集合.
        /// </summary>
        public static DomainUnitCollectionBase UnitCollectionInstance
        {
            get
            {
                // Shared by every Percent, and the collection the constructor checks units
                // against.
                return PercentUnitCollection.Units;
            }
        }

        /// <summary>
        /// 建構式
        /// </summary>
        public Percent()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="unit"></param>
        public Percent(double value, Unit unit)
        {
            this._value = value;
            // An unsupported unit is not an error; it is stored as Unit.unknown.
            if (UnitCollection.Contains(unit))
                this._unit = unit;
            else
                this._unit = Unit.unknown;
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            // Base-class code calls this to build results of the concrete type.
            return new Percent(value, unit);
        }

        /// <summary>
        /// Percent 所屬的 Unit 集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Percent.UnitCollectionInstance; }
        }

        #region Parse & TryParse Method ------------------------------
        public static Percent Parse(string value, string unit)
        {
            // Unit.Parse resolves the unit text first, then the string/Unit overload handles the
            // number.
            return Parse(value, Unit.Parse(unit));
        }

        public static Percent Parse(double value, string unit)
        {
            return new Percent(value, Unit.Parse(unit));
        }

        public static Percent Parse(string value, Unit unit)
        {
            double v = double.NaN;

            // Null or empty text gives NaN while keeping the unit as given.
            if (String.IsNullOrEmpty(value))
                return new Percent(Double.NaN, unit);

            // The invariant culture makes "12.5" read as 12.5 on any machine. Text that fails to
            // parse leaves NaN.
            if (!Double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out v))
                v = double.NaN;

            return new Percent(v, unit);
        }

        public static Percent Parse(double value, Unit unit)
        {
            return new Percent(value, unit);
        }

        public static bool TryParse(string value, string unit, out Percent result)
        {
            result = Parse(value, unit);
            // The result is returned through out even when the method returns false, so callers
            // must check the return value.
            if (result.IsEmpty())
                return false;

            return true;
        }
        public static bool TryParse(double value, string unit, out Percent result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }

        public static bool TryParse(string value, Unit unit, out Percent result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        public static bool TryParse(double value, Unit unit, out Percent result)
        {
            result = Parse(value, unit);
            if (result.IsEmpty())
                return false;
            return true;
        }
        #endregion
        

        public new Percent ToUnit(Unit unit)
        {
            // The `as` cast yields null if the base conversion returns anything other than a
            // Percent.
            return base.ToOtherUnit(unit) as Percent;
        }
    }
}
