using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The source function and the value the calibrator outputs.
    /// </summary>
    public class CalibratorOutputValue
    {
        /// <summary>
        /// Gets or sets the source channel type.
        /// </summary>
        public SourceChannelType SourceChannelType { get; set; }

        /// <summary>
        /// Gets or sets the value and unit.
        /// </summary>
        public ValueAndUnit ValueAndUnit { get; set; }
    }
}
