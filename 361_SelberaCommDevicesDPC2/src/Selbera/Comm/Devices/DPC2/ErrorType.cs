using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How a tolerance is given.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Relative.
        /// </summary>
        Relative,
        /// <summary>
        /// Span.
        /// </summary>
        Span,
        /// <summary>
        /// Reading.
        /// </summary>
        Reading,
        /// <summary>
        /// Ae.
        /// </summary>
        AE,
        /// <summary>
        /// Rd.
        /// </summary>
        RD,
        /// <summary>
        /// Sp.
        /// </summary>
        SP,
        /// <summary>
        /// Segment error.
        /// </summary>
        SegmentError
    }
}
