using System;
using System.Globalization;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A reading as a number and the unit text the instrument gave with it.
    /// </summary>
    [Serializable]
    public class ValueAndUnit
    {
        /// <summary>
        /// The value of a reading that could not be taken.
        /// </summary>
        public const double Invalid = double.NaN;

        /// <summary>
        /// No reading: an invalid value without a unit.
        /// </summary>
        public static readonly ValueAndUnit Empty = new ValueAndUnit();

        public ValueAndUnit()
            : this(Invalid, string.Empty)
        {
        }

        public ValueAndUnit(double value, string unit)
        {
            Value = value;
            Unit = unit ?? string.Empty;
        }

        public double Value { get; set; }

        public string Unit { get; set; }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + " " + Unit;
        }
    }
}
