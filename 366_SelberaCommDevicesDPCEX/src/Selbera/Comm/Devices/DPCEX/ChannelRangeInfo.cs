using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The range of the current channel.
    /// </summary>
    public class ChannelRangeInfo
    {
        /// <summary>
        /// Gets or sets the channel range.
        /// </summary>
        public ChannelRange ChannelRange { get; set; }
    }
}
