using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The tolerance of one segment of the range.
    /// </summary>
    public class DISegmentError
    {
        /// <summary>
        /// Gets or sets the error type.
        /// </summary>
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// Gets or sets the segment info.
        /// </summary>
        public DISegmentInfo SegmentInfo { get; set; }

        /// <summary>
        /// Gets or sets the tolerace.
        /// </summary>
        public DITErrorTolerance Tolerace { get; set; }
    }
}
