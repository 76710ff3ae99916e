using System;

namespace Selbera.Domain.Mechanics
{
    /// <summary>
    /// A volume flow (L/min, m³/h, ...).
    /// </summary>
    [Serializable]
    public class VolFlow : PhysicalQuantity
    {
        public VolFlow()
        {
        }

        /// <summary>
        /// A unit that is no volume flow unit gives an empty volume flow.
        /// </summary>
        public VolFlow(double value, Unit unit)
            : base(value, unit)
        {
        }

        public static new VolFlow Empty
        {
            get { return new VolFlow(double.NaN, Unit.unknown); }
        }

        public override DomainUnitCollectionBase UnitCollection
        {
            get { return VolFlowUnitCollection.Units; }
        }

        public override PhysicalQuantity CreateInstance(double value, Unit unit)
        {
            return new VolFlow(value, unit);
        }

        public static new VolFlow Parse(double value, Unit unit)
        {
            return new VolFlow(value, unit);
        }

        public static new VolFlow Parse(double value, string unit)
        {
            return new VolFlow(value, VolFlowUnit.Parse(unit));
        }

        /// <summary>
        /// Reads the number with the invariant culture; text that is no number gives an empty volume flow.
        /// </summary>
        public static new VolFlow Parse(string value, string unit)
        {
            return new VolFlow(ParseValue(value), VolFlowUnit.Parse(unit));
        }

        public static new VolFlow Parse(string value, Unit unit)
        {
            return new VolFlow(ParseValue(value), unit);
        }

        public static bool TryParse(string value, string unit, out VolFlow result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        public static bool TryParse(double value, Unit unit, out VolFlow result)
        {
            result = Parse(value, unit);
            return !result.IsEmpty();
        }

        /// <summary>
        /// The same volume flow in another unit; empty when the unit is no volume flow unit.
        /// </summary>
        public new VolFlow ToUnit(Unit unit)
        {
            return (VolFlow)base.ToUnit(unit);
        }

        public new VolFlow ToUnit_Span(Unit unit)
        {
            return (VolFlow)base.ToUnit_Span(unit);
        }

        public static VolFlow ConvertTo(VolFlow value, Unit unit)
        {
            return value.ToUnit(unit);
        }
    }
}
