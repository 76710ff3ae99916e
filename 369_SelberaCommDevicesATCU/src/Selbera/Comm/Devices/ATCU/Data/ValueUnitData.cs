using System;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ATCU.Data
{
    /// <summary>
    /// A value with its unit.
    /// </summary>
    public class ValueUnitData
    {
        /// <summary>
        /// The empty value: not a number, with no unit.
        /// </summary>
        public static readonly ValueUnitData Empty = new ValueUnitData { Value = double.NaN };

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Gets or sets the value unit.
        /// </summary>
        public Unit ValueUnit { get; set; }
    }
}
