using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The readings of one channel.
    /// </summary>
    public class ChannelData
    {
        /// <summary>
        /// Gets or sets the process value.
        /// </summary>
        public double? PV { get; set; }

        /// <summary>
        /// Gets or sets the pv unit.
        /// </summary>
        public Unit PVUnit { get; set; }

        /// <summary>
        /// Gets or sets the signal value.
        /// </summary>
        public double? SV { get; set; }

        /// <summary>
        /// Gets or sets the sv unit.
        /// </summary>
        public Unit SVUnit { get; set; }

        /// <summary>
        /// Gets or sets the tv.
        /// </summary>
        public double? TV { get; set; }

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
