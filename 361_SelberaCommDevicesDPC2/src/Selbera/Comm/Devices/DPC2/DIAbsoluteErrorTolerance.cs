using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A tolerance given as an absolute value.
    /// </summary>
    public class DIAbsoluteErrorTolerance : DITErrorTolerance
    {
        /// <summary>
        /// Gets or sets the absolute decimals.
        /// </summary>
        public double AbsoluteDecimals { get; set; }

        /// <summary>
        /// Gets or sets the absolute value.
        /// </summary>
        public double AbsoluteValue { get; set; }
    }
}
