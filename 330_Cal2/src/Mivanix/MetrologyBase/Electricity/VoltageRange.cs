/*
 * Holds a voltage range as lower and upper Voltage bounds on PhysicalQuantityRange, and supplies
 * the Voltage factories and unit collection that the base class uses. Building from two Voltage
 * values brings both bounds into the lower bound's unit, or empties them when no conversion
 * exists.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;
    using UnitConverter = Selbera.Domain.UnitConverter;


    [Serializable]
    public class VoltageRange : PhysicalQuantityRange
    {
        /// <summary>
        /// A single shared instance with NaN bounds and Unit.unknown is returned by every Empty
        /// call.
        /// </summary>
        private static VoltageRange _Empty = new VoltageRange(double.NaN, double.NaN, Unit.unknown);
        public static VoltageRange Empty
        {
            get { return _Empty; }
        }

        public VoltageRange()
        {

        }
        public VoltageRange(double down, double up, Unit unit)
        {
            base.Lower = new Voltage(down, unit);
            base.Upper = new Voltage(up, unit);
        }

        public VoltageRange(Voltage down, Voltage up)
        {
            base.Lower = new Voltage(down.Value, down.Unit);
            base.Upper = new Voltage(up.Value, up.Unit);

            // If the units differ, the upper bound is converted into the lower bound's unit when a
            // conversion exists.
            if (down.Unit != up.Unit)
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    base.Upper = up.ToUnit(down.Unit);
                }
                else
                {
                    // With no conversion between the units, both bounds become Voltage.Empty.
                    base.Lower = base.Upper = Voltage.Empty;
                }
            }
        }

        /// <summary>
        /// The as cast gives null if the base conversion returns another type.
        /// </summary>
        public VoltageRange ToUnit(Selbera.Domain.Unit unit)
        {
            return base.ToOtherUnit(unit) as VoltageRange;
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return VoltageUnitCollection.Units; }
        }
        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Voltage(lowerValue, unit);
        }
        /// <summary>
        /// Goes through the converting constructor, so the result also ends up with both bounds in
        /// one unit.
        /// </summary>
        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            return new VoltageRange(new Voltage(lower.Value, lower.Unit), new Voltage(upper.Value, upper.Unit));
        }
    }
}
