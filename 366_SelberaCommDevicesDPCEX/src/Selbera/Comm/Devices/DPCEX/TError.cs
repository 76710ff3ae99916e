using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The tolerance settings of an instrument.
    /// </summary>
    public class TError
    {
        /// <summary>
        /// Gets or sets the cal type.
        /// </summary>
        public ErrorCalType CalType { get; set; }

        /// <summary>
        /// Gets or sets the divide type.
        /// </summary>
        public ErrorDivideType DivideType { get; set; }

        /// <summary>
        /// Gets or sets the errors.
        /// </summary>
        public List<SegmentError> Errors { get; set; }
    }
}
