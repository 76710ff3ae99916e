using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// One reading of a channel.
    /// </summary>
    public class PBTestValue
    {
        /// <summary>
        /// Gets or sets the pv.
        /// </summary>
        public double PV { get; set; }
    }
}
