/*
 * Represents a span of percentage values as a lower and an upper Percent, built on
 * PhysicalQuantityRange. The double-based constructor gives both ends the same unit. The
 * Percent-pair constructor copies the ends and, when their units differ, converts the upper end
 * into the lower end's unit if UnitConverter finds a bridge between them; otherwise it sets both
 * ends to Percent.Empty. The factory overrides let base-class code create Percent values and
 * ranges without knowing the concrete type, and ToUnit narrows the base conversion back to
 * PercentRange.
 */
using System;
using Selbera.Comm.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;

namespace Cal2.MetrologyBase.Percents
{
    using Unit = Selbera.Domain.Unit;
    using UnitConverter = Selbera.Domain.UnitConverter;

    /// <summary>
    /// 百分比性質的物理量的範圍.
    /// </summary>
    [Serializable()]
    public class PercentRange : PhysicalQuantityRange
    {
        /// <summary>
        /// One shared instance: every read of Empty returns this same object, so changing its ends
        /// would affect every caller.
        /// </summary>
        static PercentRange _Empty = new PercentRange(double.NaN, double.NaN, Unit.unknown);

        /// <summary>
        /// PercentRange Empty 物件.
        /// </summary>
        public static PercentRange Empty
        {
            get
            {
                return _Empty;
            }
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        public PercentRange()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        /// <param name="unit">物理量單位.</param>
        public PercentRange(double down, double up, Unit unit)
        {
            // Percent's constructor stores Unit.unknown for a unit outside the percent collection,
            // so both ends fall back the same way.
            this.Lower = new Percent(down, unit);
            this.Upper = new Percent(up, unit);
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        public PercentRange(Percent down, Percent up)
        {
            // The ends are rebuilt from Value and Unit, so the range does not hold the caller's
            // objects.
            this.Lower = new Percent(down.Value, down.Unit);
            this.Upper = new Percent(up.Value, up.Unit);
            if (down.Unit != up.Unit)//不相同的電流單位，需要判斷是否可以轉換
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit)) //若單位可以轉換
                {
                    // Only the upper end is converted, so the range always ends up in the lower
                    // end's unit.
                    this.Upper = up.ToUnit(down.Unit);
                }
                else//不可接受則轉換為空集合
                {
                    // With no conversion path between the units, both ends get one shared Empty
                    // value.
                    this.Lower = this.Upper = Percent.Empty;
                }
            }
        }

        public new PercentRange ToUnit(Unit unit)
        {
            // The `as` cast yields null if the base conversion returns anything other than a
            // PercentRange.
            return base.ToOtherUnit(unit) as PercentRange;
        }

        /// <summary>
        /// PercentRange 物件所使用的單位集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return CurrentUnitCollection.Units; }
        }

        /// <summary>
        /// 建立一個指定 Lowet Bound 的 Percent 物件.
        /// </summary>
        /// <param name="lowerValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Percent(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // Goes through the Percent-pair constructor, so ends with different units are aligned
            // or emptied by the same rules.
            return new PercentRange(new Percent(lower.Value, lower.Unit), new Percent(upper.Value, upper.Unit));
        }
    }
}
