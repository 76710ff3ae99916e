/*
 * Specialises PhysicalQuantityRange to temperatures. The two factory overrides let the base build
 * Temperature bounds and TemperatureRange results, which the casts in Lower, Upper and ToUnit rely
 * on.
 */
using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// A temperature range: lower and upper bound in one temperature unit.
    /// </summary>
    [Serializable]
    public class TemperatureRange : PhysicalQuantityRange
    {
        public TemperatureRange()
        {
        }

        public TemperatureRange(double lower, double upper, Unit unit)
            : base(lower, upper, unit)
        {
        }

        public TemperatureRange(Temperature lower, Temperature upper)
            : base(lower, upper)
        {
        }

        public static TemperatureRange Empty
        {
            // Made anew on every read, with NaN bounds and the unknown unit, so no instance is
            // shared between callers.
            get { return new TemperatureRange(double.NaN, double.NaN, Unit.unknown); }
        }

        protected override PhysicalQuantity CreateQuantity(double value, Unit unit)
        {
            return new Temperature(value, unit);
        }

        protected override PhysicalQuantityRange CreateRange(double lower, double upper, Unit unit)
        {
            return new TemperatureRange(lower, upper, unit);
        }

        public new Temperature Lower
        {
            get { return (Temperature)base.Lower; }
        }

        public new Temperature Upper
        {
            get { return (Temperature)base.Upper; }
        }

        /// <summary>
        /// Hides the base method so that the converted range comes back typed as TemperatureRange.
        /// </summary>
        public new TemperatureRange ToUnit(Unit unit)
        {
            return (TemperatureRange)base.ToUnit(unit);
        }
    }
}
