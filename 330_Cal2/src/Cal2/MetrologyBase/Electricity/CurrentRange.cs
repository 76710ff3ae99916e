/*
 * Represents a span of electrical current as a lower and an upper Current, built on
 * PhysicalQuantityRange. The double-based constructor gives both ends the same unit. The
 * Current-pair constructor copies the two ends and, when their units differ, converts the upper
 * end into the lower end's unit if UnitConverter finds a bridge between them; otherwise it sets
 * both ends to Current.Empty. The factory overrides let base-class code create Current values and
 * ranges without knowing the concrete type, and ToUnit narrows the base conversion back to
 * CurrentRange.
 */
using System;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;
    using UnitConverter = Selbera.Domain.UnitConverter;

    /// <summary>
    /// 電流性質的物理量的範圍.
    /// </summary>
    [Serializable()]
    public class CurrentRange : PhysicalQuantityRange
    {
        /// <summary>
        /// One shared instance: every read of Empty returns this same object, so changing its ends
        /// would affect every caller.
        /// </summary>
        static CurrentRange _Empty = new CurrentRange(double.NaN, double.NaN, Unit.unknown);

        /// <summary>
        /// CurrentRange Empty 物件.
        /// </summary>
        public static CurrentRange Empty
        {
            get
            {
                return _Empty;
            }
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        public CurrentRange()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        /// <param name="unit">物理量單位.</param>
        public CurrentRange(double down, double up, Unit unit)
        {
            // Current's constructor stores Unit.unknown for a unit outside the current unit
            // collection, so an unsupported unit affects both ends the same way.
            this.Lower = new Current(down, unit);
            this.Upper = new Current(up, unit);
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        public CurrentRange(Current down, Current up)
        {
            // The ends are rebuilt from Value and Unit, so the range does not hold the caller's
            // objects.
            this.Lower = new Current(down.Value, down.Unit);
            this.Upper = new Current(up.Value, up.Unit);
            if (down.Unit != up.Unit)//不相同的電流單位，需要判斷是否可以轉換
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit)) //若單位可以轉換
                {
                    // Example: down in mA and up in A. Up is converted to mA, so both ends share
                    // the lower end's unit and can be compared directly.
                    this.Upper = up.ToUnit(down.Unit);
                }
                else//不可接受則轉換為空集合
                {
                    // With no conversion path, a mixed range has no meaning, so both ends get one
                    // shared Empty value.
                    this.Lower = this.Upper = Current.Empty;
                }
            }
        }

        public new CurrentRange ToUnit(Unit unit)
        {
            // The `as` cast yields null if the base conversion returns anything other than a
            // CurrentRange.
            return base.ToOtherUnit(unit) as CurrentRange;
        }

        /// <summary>
        /// CurrentRange 物件所使用的單位集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Current.UnitCollectionInstance; }
        }

        /// <summary>
        /// 建立一個指定 Lowet Bound 的 Current 物件.
        /// </summary>
        /// <param name="lowerValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Current(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // Goes through the Current-pair constructor, so ends with different units are aligned
            // or emptied by the same rules.
            return new CurrentRange(new Current(lower.Value, lower.Unit), new Current(upper.Value, upper.Unit));
        }
    }
}
