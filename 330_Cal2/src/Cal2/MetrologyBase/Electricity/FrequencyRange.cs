/*
 * Represents a span of frequency as a lower and an upper Frequency, built on
 * PhysicalQuantityRange. The double-based constructor gives both ends one unit. The Frequency-pair
 * constructor copies the two ends and, when their units differ, converts the upper end into the
 * lower end's unit if UnitConverter finds a bridge between them; otherwise it sets both ends to
 * Frequency.Empty. The factory overrides let base-class code create Frequency values and ranges
 * without knowing the concrete type, and ToUnit narrows the base conversion back to
 * FrequencyRange.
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
    /// 頻率性質的物理量的範圍.
    /// </summary>
    [Serializable()]
    public class FrequencyRange : PhysicalQuantityRange
    {
        /// <summary>
        /// One shared instance: every read of Empty returns this same object, so changing its ends
        /// would affect every caller.
        /// </summary>
        static FrequencyRange _Empty = new FrequencyRange(double.NaN, double.NaN, Unit.unknown);

        /// <summary>
        /// FrequencyRange Empty 物件.
        /// </summary>
        public static FrequencyRange Empty
        {
            get
            {
                return _Empty;
            }
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        public FrequencyRange()
            : base()
        {
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        /// <param name="unit">物理量單位.</param>
        public FrequencyRange(double down, double up, Unit unit)
        {
            // Frequency's constructors take the unit as given here, and any check against the unit
            // collection happens in the base class.
            this.Lower = new Frequency(down, unit);
            this.Upper = new Frequency(up, unit);
        }

        /// <summary>
        /// 建構式.
        /// </summary>
        /// <param name="down">範圍底線.</param>
        /// <param name="up">範圍上限.</param>
        public FrequencyRange(Frequency down, Frequency up)
        {
            // The ends are rebuilt from Value and Unit, so the range does not hold the caller's
            // objects.
            this.Lower = new Frequency(down.Value, down.Unit);
            this.Upper = new Frequency(up.Value, up.Unit);
            if (down.Unit != up.Unit)//不相同的頻率單位，需要判斷是否可以轉換
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit)) //若單位可以轉換
                {
                    // Example: down in kHz and up in MHz. Up is converted to kHz, so both ends
                    // share the lower end's unit.
                    this.Upper = up.ToUnit(down.Unit);
                }
                else//不可接受則轉換為空集合
                {
                    // With no conversion path between the units, both ends get one shared Empty
                    // value.
                    this.Lower = this.Upper = Frequency.Empty;
                }
            }
        }

        public new FrequencyRange ToUnit(Unit unit)
        {
            // The `as` cast yields null if the base conversion returns anything other than a
            // FrequencyRange.
            return base.ToOtherUnit(unit) as FrequencyRange;
        }

        /// <summary>
        /// FrequencyRange 物件所使用的單位集合.
        /// </summary>
        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Frequency.UnitCollectionInstance; }
        }

        /// <summary>
        /// 建立一個指定 Lowet Bound 的 Frequency 物件.
        /// </summary>
        /// <param name="lowerValue"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Frequency(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // Goes through the Frequency-pair constructor, so ends with different units are
            // aligned or emptied by the same rules.
            return new FrequencyRange(new Frequency(lower.Value, lower.Unit), new Frequency(upper.Value, upper.Unit));
        }
    }
}
