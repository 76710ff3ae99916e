using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The state of the pulse output.
    /// </summary>
    public class PulseStatusInfo
    {
        /// <summary>
        /// Gets or sets the pulse status.
        /// </summary>
        public PulseStatus PulseStatus { get; set; }
    }
}
