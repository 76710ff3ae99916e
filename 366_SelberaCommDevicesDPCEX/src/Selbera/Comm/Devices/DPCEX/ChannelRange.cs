using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The range of a channel.
    /// </summary>
    public class ChannelRange
    {
        /// <summary>
        /// Gets or sets the range down.
        /// </summary>
        public double RangeDown { get; set; }

        /// <summary>
        /// Gets or sets the range upper.
        /// </summary>
        public double RangeUpper { get; set; }

        /// <summary>
        /// Gets or sets the range unit.
        /// </summary>
        public Selbera.Domain.Unit RangeUnit { get; set; }
    }
}
