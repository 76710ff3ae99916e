/*
 * Specialises PhysicalQuantityRange to voltages. The two factory overrides let the base build
 * Voltage bounds and VoltageRange results, which the casts in Lower, Upper and ToUnit rely on.
 */
using System;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// A voltage range: lower and upper bound in one voltage unit.
    /// </summary>
    [Serializable]
    public class VoltageRange : PhysicalQuantityRange
    {
        public VoltageRange()
        {
        }

        public VoltageRange(double lower, double upper, Unit unit)
            : base(lower, upper, unit)
        {
        }

        public VoltageRange(Voltage lower, Voltage upper)
            : base(lower, upper)
        {
        }

        /// <summary>
        /// Made anew on every read, with NaN bounds and the unknown unit, so no instance is shared
        /// between callers.
        /// </summary>
        public static VoltageRange Empty
        {
            get { return new VoltageRange(double.NaN, double.NaN, Unit.unknown); }
        }

        protected override PhysicalQuantity CreateQuantity(double value, Unit unit)
        {
            return new Voltage(value, unit);
        }

        protected override PhysicalQuantityRange CreateRange(double lower, double upper, Unit unit)
        {
            return new VoltageRange(lower, upper, unit);
        }

        public new Voltage Lower
        {
            get { return (Voltage)base.Lower; }
        }

        public new Voltage Upper
        {
            get { return (Voltage)base.Upper; }
        }

        /// <summary>
        /// Hides the base method so that the converted range comes back typed as VoltageRange.
        /// </summary>
        public new VoltageRange ToUnit(Unit unit)
        {
            return (VoltageRange)base.ToUnit(unit);
        }
    }
}
