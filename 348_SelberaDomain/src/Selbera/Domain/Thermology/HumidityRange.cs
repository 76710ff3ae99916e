using System;

namespace Selbera.Domain.Thermology
{
    /// <summary>
    /// A humidity range: lower and upper bound in one humidity unit.
    /// </summary>
    [Serializable]
    public class HumidityRange : PhysicalQuantityRange
    {
        public HumidityRange(double lower, double upper, Unit unit)
            : base(lower, upper, unit)
        {
        }

        protected override PhysicalQuantity CreateQuantity(double value, Unit unit)
        {
            return new Humidity(value, unit);
        }

        protected override PhysicalQuantityRange CreateRange(double lower, double upper, Unit unit)
        {
            return new HumidityRange(lower, upper, unit);
        }
    }
}
