using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A segment of the range.
    /// </summary>
    public class DISegmentInfo
    {
        /// <summary>
        /// Gets or sets the lower.
        /// </summary>
        public double Lower { get; set; }

        /// <summary>
        /// Gets or sets the lower decimals.
        /// </summary>
        public int LowerDecimals { get; set; }

        /// <summary>
        /// Gets or sets the upper.
        /// </summary>
        public double Upper { get; set; }

        /// <summary>
        /// Gets or sets the upper decimals.
        /// </summary>
        public int UpperDecimals { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public DIUnit Unit { get; set; }
    }
}
