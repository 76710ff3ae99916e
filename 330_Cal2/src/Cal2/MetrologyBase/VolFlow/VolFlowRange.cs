/*
 * Represents a lower and upper VolFlow pair, built from raw numbers or from existing VolFlow
 * values. It supplies the volume flow unit collection and the factory overrides that
 * PhysicalQuantityRange calls. It adds an inclusive containment check, two display formats and a
 * check that the range is non-empty and increasing.
 */
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using System;

namespace Cal2.MetrologyBase.VolFlow
{
    using Unit = Selbera.Domain.Unit;

    [Serializable]
    public class VolFlowRange : PhysicalQuantityRange
    {
        /// <summary>
        /// 输出一个空的 VolFlowRange 实例 (值为 NaN, 单位为 空)
        /// </summary>
        public static VolFlowRange Empty { get { return _Empty; } }
        /// <summary>
        /// One shared instance with NaN bounds and the VolFlow(double) default unit. Lower and
        /// Upper have setters, so a change made through Empty is seen by every later caller.
        /// </summary>
        private static VolFlowRange _Empty = new VolFlowRange(double.NaN, double.NaN);

        public VolFlowRange() : base() { }
        /// <summary>
        /// VolFlow(double) assigns VolFlowUnit.L_min, so both bounds use that unit.
        /// </summary>
        public VolFlowRange(double down, double up)
        {
            this.Lower = new VolFlow(down);
            this.Upper = new VolFlow(up);
        }

        public VolFlowRange(double down, double up, Unit unit)
        {
            this.Lower = new VolFlow(down, unit);
            this.Upper = new VolFlow(up, unit);
        }

        /// <summary>
        /// Only down.Value and up.Value are read, so the given units are dropped and both bounds
        /// take L_min without conversion. A VolFlow of 5 in any other unit becomes 5 in L_min.
        /// </summary>
        public VolFlowRange(VolFlow down, VolFlow up)
        {
            this.Lower = new VolFlow(down.Value);
            this.Upper = new VolFlow(up.Value);
        }

        /// <summary>
        /// Returns null for an empty range and false for a null or empty p. Otherwise it compares
        /// with the PhysicalQuantity operators, including both ends, so 10 lies inside a 0 to 10
        /// range.
        /// </summary>
        public bool? Contains_Span(PhysicalQuantity p)
        {
            if (this.IsEmpty())
                return null;
            else if (p == null || p.IsEmpty())
                return false;
            else
                return Lower <= p && Upper >= p;
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return VolFlowUnitCollection.Units; }
        }

        /// <summary>
        /// The value comes back in the given unit.
        /// </summary>
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            // VolFlow's constructor turns a unit outside VolFlowUnitCollection into Unit.unknown.
            return new VolFlow(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            // Lower's unit is applied to both bounds first, then Upper is rebuilt with its own
            // unit. The two bounds can therefore end up in different units.
            VolFlowRange range = new VolFlowRange(lower.Value, upper.Value, lower.Unit);
            range.Upper = new VolFlow(upper.Value, upper.Unit);
            return range;
        }

        public override string ToString()
        {
            // Shows only Lower's unit and uses the full-width tilde, giving "(0～10)" followed by
            // the unit for bounds 0 and 10. The overload below uses an ASCII "~".
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}～{1}){2}", this.Lower.Value, this.Upper.Value, this.Lower.Unit);
        }

        public override string ToString(string format, IFormatProvider provider)
        {
            if (this.IsEmpty())
                return string.Empty;
            else
                return string.Format("({0}~{1}){2}", this.Lower.Value.ToString(format, provider), this.Upper.Value.ToString(format, provider), this.Lower.Unit);
        }

		/// <summary>
		/// NaN comparisons are false, so Empty fails through either flag. For example, 0 to 10
		/// passes while 10 to 10 fails.
		/// </summary>
		public bool IsValidRange() {
			bool flag1 = this.IsEmpty();
			bool flag2 = this.Upper.Value > this.Lower.Value;
			return (flag1 == false && flag2 == true);
		}
    }
}
