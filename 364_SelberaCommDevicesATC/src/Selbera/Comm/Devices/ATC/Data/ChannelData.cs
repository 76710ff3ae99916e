using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// The readings of one channel.
    /// </summary>
    public class ChannelData
    {
        /// <summary>
        /// Gets or sets the pv.
        /// </summary>
        public double? PV { get; set; }

        /// <summary>
        /// Gets or sets the sv.
        /// </summary>
        public double? SV { get; set; }

        /// <summary>
        /// Gets or sets the sv unit.
        /// </summary>
        public Selbera.Domain.Unit SVUnit { get; set; }

        /// <summary>
        /// Gets or sets the extra1.
        /// </summary>
        public double? Extra1 { get; set; }

        /// <summary>
        /// Gets or sets the extra2.
        /// </summary>
        public double? Extra2 { get; set; }
    }
}
