using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The tolerance of one segment of the range.
    /// </summary>
    public class SegmentError
    {
        /// <summary>
        /// Gets or sets the tolerance.
        /// </summary>
        public Tolerance Tolerance { get; set; }

        /// <summary>
        /// Gets or sets the f lower.
        /// </summary>
        public float FLower { get; set; }

        /// <summary>
        /// Gets or sets the f upper.
        /// </summary>
        public float FUpper { get; set; }
    }
}
