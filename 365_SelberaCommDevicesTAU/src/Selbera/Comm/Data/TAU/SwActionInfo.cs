using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The action values of a switch in one cycle.
    /// </summary>
    public class SwActionInfo
    {
        /// <summary>
        /// Gets or sets the open action value.
        /// </summary>
        public double OpenActionValue { get; set; }

        /// <summary>
        /// Gets or sets the close action value.
        /// </summary>
        public double CloseActionValue { get; set; }
    }
}
