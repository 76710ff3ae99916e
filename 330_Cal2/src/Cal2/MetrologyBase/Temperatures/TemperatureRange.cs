using System;
using Selbera.Domain;
using Selbera.Domain.Thermology;

namespace Cal2.MetrologyBase.Temperatures
{
    using Unit = Selbera.Domain.Unit;

    /// <summary>
    /// 溫度性質的物理量的範圍.
    /// </summary>
    [Serializable()]
    public class TemperatureRange : PhysicalQuantityRange
    {
        /// <summary>
        /// The shared empty range.
        /// </summary>
        static TemperatureRange _Empty = new TemperatureRange(double.NaN, double.NaN, Unit.unknown);

        public static TemperatureRange Empty
        {
            get { return _Empty; }
        }

        public TemperatureRange()
            : base()
        {
        }

        public TemperatureRange(double down, double up, Unit unit)
        {
            this.Lower = new Temperature(down, unit);
            this.Upper = new Temperature(up, unit);
        }

        /// <summary>
        /// Upper is brought into Lower's unit; bounds whose units do not convert give an empty range.
        /// </summary>
        public TemperatureRange(Temperature down, Temperature up)
        {
            this.Lower = new Temperature(down.Value, down.Unit);
            this.Upper = new Temperature(up.Value, up.Unit);
            if (down.Unit != up.Unit)
            {
                if (Selbera.Domain.UnitConverter.HasBridge(down.Unit, up.Unit))
                    this.Upper = up.ToUnit(down.Unit);
                else
                    this.Lower = this.Upper = Temperature.Empty;
            }
        }

        public new TemperatureRange ToUnit(Unit unit)
        {
            return base.ToOtherUnit(unit) as TemperatureRange;
        }

        /// <summary>
        /// Whether the range, read as a range of temperature differences (a tolerance), holds the
        /// difference <paramref name="p"/>: p is brought to the range's unit as a span, without the
        /// scale offset (1 K is 1.8 °F). Null when the range is empty, false for a null or empty p;
        /// both bounds count as inside.
        /// </summary>
        public bool? Contains_Span(PhysicalQuantity p)
        {
            if (this.IsEmpty())
                return null;
            if (p == null || p.IsEmpty())
                return false;
            double value = p.ToOtherUnit_Span(this.Unit).Value;
            return this.Lower.Value <= value && this.Upper.Value >= value;
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return Temperature.UnitCollectionInstance; }
        }

        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Temperature(lowerValue, unit);
        }

        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            return new TemperatureRange(new Temperature(lower.Value, lower.Unit), new Temperature(upper.Value, upper.Unit));
        }
    }
}
