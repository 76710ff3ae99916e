using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The range settings of a test.
    /// </summary>
    public class DITRangeSetting
    {
        /// <summary>
        /// Gets or sets the digits lower.
        /// </summary>
        public int DigitsLower { get; set; }

        /// <summary>
        /// Gets or sets the digits upper.
        /// </summary>
        public int DigitsUpper { get; set; }

        /// <summary>
        /// Gets or sets the lower limit.
        /// </summary>
        public double LowerLimit { get; set; }

        /// <summary>
        /// Gets or sets the upper limit.
        /// </summary>
        public double UpperLimit { get; set; }
    }
}
