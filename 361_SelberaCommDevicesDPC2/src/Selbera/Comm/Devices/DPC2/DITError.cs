using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The error (tolerance) settings of an instrument.
    /// </summary>
    public class DITError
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
        public DISegmentError[] Errors { get; set; }
    }
}
