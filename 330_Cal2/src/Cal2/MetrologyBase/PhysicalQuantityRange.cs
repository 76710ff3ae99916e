/*
 * Base for ranges of a physical quantity, held as a lower and an upper PhysicalQuantity, with the
 * range's unit taken from the lower bound. Derived types supply the allowed unit collection and
 * two factories, which the constructors and ToOtherUnit call to build bounds and new ranges of the
 * right concrete type. Equality, containment and nearness are built on PhysicalQuantity's own
 * operators. Emptiness, meaning either bound is empty, short-circuits equality, span, text output
 * and conversion. CreateRightInstance parses a unit string and picks the concrete range type whose
 * unit collection contains that unit.
 */
using System;

using Cal2.Windows.Mvvm;
using Cal2.MetrologyBase.Electricity;
using Cal2.MetrologyBase.Humiditys;
using Cal2.MetrologyBase.Temperatures;
using Cal2.MetrologyBase;

using Selbera.Domain;
using Selbera.Exceptions.Domain;
using Cal2.Util;

namespace Cal2.MetrologyBase {
    /// <summary>
    /// 物理量范围
    /// </summary>
    [Serializable]
    public abstract class PhysicalQuantityRange : SimpleViewModel, IFormattable, IEquatable<PhysicalQuantityRange> {
        /// <summary>
        /// Both bounds are assigned through SetPropertyValue with their property name, so the
        /// setters below are the path for changing them.
        /// </summary>
        private PhysicalQuantity _Upper;
        private PhysicalQuantity _Lower;

        /// <summary>
        /// 可以使用的度量衡级数
        /// </summary>
        public abstract DomainUnitCollectionBase UnitCollection { get; }
        /// <summary>
        /// Called from the base constructors, so an override runs before the derived class's own
        /// constructor body and cannot rely on fields that body sets.
        /// </summary>
        public abstract PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Selbera.Domain.Unit unit);
        public abstract PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper);

        public PhysicalQuantity Upper {
            get { return _Upper; }
            set {
                SetPropertyValue<PhysicalQuantity>(ref _Upper, value, "Upper");
            }
        }

        public PhysicalQuantity Lower {
            get { return _Lower; }
            set {
                SetPropertyValue<PhysicalQuantity>(ref _Lower, value, "Lower");
            }
        }

        public Selbera.Domain.Unit Unit {
            get {
                if(_Lower == null) return Selbera.Domain.Unit.unknown;
                else return _Lower.Unit;
            }
        }


        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PhysicalQuantityRange() {

        }

        /// <summary>
        /// 赋值构造函数
        /// </summary>
        public PhysicalQuantityRange(Double down, Double up, Selbera.Domain.Unit unit) {
            // Both bounds are built through the derived factory with the same unit.
            this.Lower = CreatePhysicalQuantity(down, unit);
            this.Upper = CreatePhysicalQuantity(up, unit);
        }

        /// <summary>
        /// 赋值构造函数
        /// </summary>
        public PhysicalQuantityRange (PhysicalQuantity down, PhysicalQuantity up) {
            this.Lower = CreatePhysicalQuantity(down.Value, down.Unit);
            // Upper is first built with the lower bound's unit, and the check below then replaces
            // it when the units actually differ.
            this.Upper = CreatePhysicalQuantity( up.Value, down.Unit);

            // When the units differ but are convertible, the upper bound is converted into the
            // lower bound's unit. Otherwise both bounds become the same NaN quantity with unknown
            // unit, which makes the range empty.
            if (down.Unit != up.Unit) {
                if(Selbera.Domain.UnitConverter.HasBridge(down.Unit, up.Unit)) {
                    this.Upper = up.ToOtherUnit(down.Unit);
                }
                else {
                    // Both properties end up referring to one and the same quantity instance.
                    this.Lower = this.Upper = CreatePhysicalQuantity(Double.NaN, Selbera.Domain.Unit.unknown);
                }
            }
        }

        // =============================================
        // =============================================
        // ==============      运算符      ==============
        // =============================================
        // =============================================
        public static bool operator ==(PhysicalQuantityRange r1, PhysicalQuantityRange r2) {
            if (!ReferenceEquals(r1, null) && !ReferenceEquals(r2, null)) {
                // Ranges of different concrete types are not compared; they raise
                // CalculateException, even when called through Equals.
                if (r1.GetType() != r2.GetType())
                    throw new CalculateException(
                        string.Format("Can't compare! {0} and {1} are different!", r1.GetType().ToString(), r2.GetType().ToString()));
                
                // Two empty ranges are equal whatever their stored values; an empty range never
                // equals a non-empty one, and otherwise both bounds must match under
                // PhysicalQuantity's ==.
                if (r1.IsEmpty() && r2.IsEmpty()) return true;
                else if(r1.IsEmpty() || r2.IsEmpty()) return false;
                else return (r1.Lower == r2.Lower && r1.Upper == r2.Upper);
            }
            else if (ReferenceEquals(r1, null) && ReferenceEquals(r2, null)) return true;
            else return false;
        }

        public static bool operator !=(PhysicalQuantityRange r1, PhysicalQuantityRange r2) {
            return !(r1 == r2);
        }

        // =============================================
        // =============================================
        // ==============       方法       ==============
        // =============================================
        // =============================================
        /// <summary>
        /// 判断某一范围是否包含在本范围里
        /// </summary>
        public bool Contains(PhysicalQuantityRange r) {
            // Inclusive at both ends: a range equal to this one is contained.
            return this.Lower <= r.Lower && this.Upper >= r.Upper;
        }

        /// <summary>
        /// 判断物理量是否包含在本范围里
        /// </summary>
        public bool Contains(PhysicalQuantity p) {
            return this.Lower <= p && this.Upper >= p;
        }

        /// <summary>
        /// 判断物理量是否在上限或下限附近
        /// </summary>
        public bool Near(PhysicalQuantity p, PhysicalQuantity diff) {
            // Widens both ends by diff: the range 0 to 10 with diff 1 accepts quantities from -1
            // to 11.
            return this.Lower - diff <= p && this.Upper + diff >= p;
        }

        /// <summary>
        /// 获得上限下限的距离
        /// </summary>
        public Double GetSpan() {
            // Uses the raw values without unit conversion and ignores their order: bounds 2 and 10
            // give 8, as do 10 and 2.
            if (IsEmpty()) return 0;
            return Math.Abs(this.Upper.Value - this.Lower.Value);
        }

        /// <summary>
        /// 是否包含0值
        /// </summary>
        public bool IsDoubleRange() {
            // Both tests are strict, so -5 to 5 counts but a range with 0 as a bound does not.
            return (this.Upper.Value > 0) && (this.Lower.Value < 0);
        }

        public bool Equals(PhysicalQuantityRange obj) {
            return obj == this;
        }

        public override bool Equals(object obj) {
            if(!(obj is PhysicalQuantityRange))
                return false;

            // Any PhysicalQuantityRange reaches operator == and is subject to its type check;
            // other objects simply return false.
            return ((PhysicalQuantityRange)obj) == this;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public bool IsEmpty() {
            // One empty bound is enough to make the whole range empty.
            return this.Lower.IsEmpty() || this.Upper.IsEmpty();
        }

        public static bool IsEmpty(PhysicalQuantityRange range) {
            return range.IsEmpty();
        }

        public override string ToString() {
            if (IsEmpty()) return string.Empty;
            // This form separates the bounds with a full-width tilde, while the IFormattable
            // overload below uses an ASCII tilde.
            return String.Format("({0}～{1}){2}", Lower.Value, Upper.Value, Lower.Unit);
        }

        public virtual String ToString(String format, IFormatProvider provider) {
            if (IsEmpty()) return string.Empty;
            return String.Format("({0}~{1}){2}",
                Lower.Value.ToString(format, provider), Upper.Value.ToString(format, provider), Lower.Unit);
        }

        /// <summary>
        /// 转换成其它的单位
        /// </summary>
        public PhysicalQuantityRange ToOtherUnit(Selbera.Domain.Unit unit) {

            // A unit outside this type's collection, or a null collection, yields a new range of
            // NaN bounds with unknown unit instead of an exception.
            if (UnitCollection != null && UnitCollection.Contains(unit)) {
                if (IsEmpty()) {
                    return this;
                }
                // A unit in the collection with no conversion path from the current unit raises
                // CalculateException; an empty range is returned unchanged before this check.
                if(!Selbera.Domain.UnitConverter.HasBridge(this.Upper.Unit, unit))
                    throw new CalculateException(
                        string.Format("Can't compare! {0} and {1} are different!", this.Upper.Unit.ToString(), unit.ToString()));

                return CreatePhysicalQuantityRange(this.Lower.ToOtherUnit(unit), this.Upper.ToOtherUnit(unit));
            }
            else {
                return CreatePhysicalQuantityRange(
                    CreatePhysicalQuantity(System.Double.NaN, Selbera.Domain.Unit.unknown),
                    CreatePhysicalQuantity(System.Double.NaN, Selbera.Domain.Unit.unknown));
            }
        }

        /// <summary>
        /// 创建正确的PhysicalQuantityRange实例
        /// </summary>
        public static PhysicalQuantityRange CreateRightInstance(Double lowerValue, Double uppperValue, string unit) {
            PhysicalQuantityRange result = null;
            Selbera.Domain.Unit uu = Selbera.Domain.Unit.Parse(unit);
            // The collections are tried in this fixed order and the first one containing the unit
            // wins, so a unit present in several collections gets the earliest type.
            if (Current.UnitCollectionInstance.Contains(uu)) {
                result = new CurrentRange(lowerValue, uppperValue, uu);
            }
            else if (Resistance.UnitCollectionInstance.Contains(uu)) {
                result = new ResistanceRange(lowerValue, uppperValue, uu);
            }
            else if (Voltage.UnitCollectionInstance.Contains(uu)) {
                result = new VoltageRange(lowerValue, uppperValue, uu);
            }
            else if (Frequency.UnitCollectionInstance.Contains(uu)) {
                result = new FrequencyRange(lowerValue, uppperValue, uu);
            }
            else if (Temperature.UnitCollectionInstance.Contains(uu)) {
                result = new TemperatureRange(lowerValue, uppperValue, uu);
            }
            else if (Humidity.UnitCollectionInstance.Contains(uu)) {
                result = new HumidityRange(lowerValue, uppperValue, uu);
            } 
            // Stays null when the parsed unit belongs to none of the listed collections.
            return result;
        }
    }
}
