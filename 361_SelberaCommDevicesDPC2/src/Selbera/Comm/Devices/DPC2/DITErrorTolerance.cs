using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A tolerance.
    /// </summary>
    public class DITErrorTolerance
    {
        /// <summary>
        /// Gets or sets the tolerance unit.
        /// </summary>
        public DIUnit ToleranceUnit { get; set; }
    }
}
