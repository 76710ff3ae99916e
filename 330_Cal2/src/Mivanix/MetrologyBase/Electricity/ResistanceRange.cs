/*
 * Holds a resistance range as lower and upper Resistance bounds on PhysicalQuantityRange, and
 * supplies the Resistance factories and unit collection that the base class uses. Ranges built
 * from two Resistance values end up with both bounds in one unit, or as empty bounds when the
 * units cannot be converted.
 */
using System;
using Selbera.Domain;
using Selbera.Domain.Electricity;
namespace Cal2.MetrologyBase.Electricity
{
    using Unit = Selbera.Domain.Unit;
    using UnitConverter = Selbera.Domain.UnitConverter;


    [Serializable]
    public class ResistanceRange : PhysicalQuantityRange
    {
        /// <summary>
        /// One shared instance with NaN bounds and Unit.unknown is handed out on every call to
        /// Empty.
        /// </summary>
        private static ResistanceRange _Empty = new ResistanceRange(double.NaN, double.NaN, Unit.unknown);
        public static ResistanceRange Empty
        {
            get { return _Empty; }
        }

        public ResistanceRange()
        {

        }
        public ResistanceRange(double down, double up, Unit unit)
        {
            base.Lower = new Resistance(down, unit);
            base.Upper = new Resistance(up, unit);
        }

        public ResistanceRange(Resistance down, Resistance up)
        {
            base.Lower = new Resistance(down.Value, down.Unit);
            base.Upper = new Resistance(up.Value, up.Unit);

            // When the units differ but can be converted, only the upper bound is converted, so
            // both bounds end up in the lower bound's unit.
            if (down.Unit != up.Unit)
            {
                if (UnitConverter.HasBridge(down.Unit, up.Unit))
                {
                    base.Upper = up.ToUnit(down.Unit);
                }
                else
                {
                    // Units with no conversion between them leave both bounds as Resistance.Empty
                    // instead of a range with mixed units.
                    base.Lower = base.Upper = Resistance.Empty;
                }
            }
        }

        /// <summary>
        /// The as cast gives null if the base conversion returns something other than a
        /// ResistanceRange.
        /// </summary>
        public ResistanceRange ToUnit(Unit unit)
        {
            return base.ToOtherUnit(unit) as ResistanceRange;
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return ResistanceUnitCollection.Units; }
        }

        public override PhysicalQuantity CreatePhysicalQuantity(double lowerValue, Unit unit)
        {
            return new Resistance(lowerValue, unit);
        }
        /// <summary>
        /// Goes through the converting constructor, so the new range is also brought into a single
        /// unit.
        /// </summary>
        public override PhysicalQuantityRange CreatePhysicalQuantityRange(PhysicalQuantity lower, PhysicalQuantity upper)
        {
            return new ResistanceRange(new Resistance(lower.Value, lower.Unit), new Resistance(upper.Value, upper.Unit));
        }
    }
}
