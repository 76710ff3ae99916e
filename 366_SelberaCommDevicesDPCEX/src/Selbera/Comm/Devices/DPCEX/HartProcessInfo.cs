using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The process values of the connected HART device.
    /// </summary>
    public class HartProcessInfo
    {
        /// <summary>
        /// Gets or sets the analogue output, in mA.
        /// </summary>
        public double AO { get; set; }

        /// <summary>
        /// Gets or sets the loop current, in mA.
        /// </summary>
        public double CA { get; set; }

        /// <summary>
        /// Gets or sets the percent of range.
        /// </summary>
        public double Percent { get; set; }

        /// <summary>
        /// Gets or sets the pv.
        /// </summary>
        public Selbera.Comm.Data.Common.ValueAndUnit PV { get; set; }
    }
}
