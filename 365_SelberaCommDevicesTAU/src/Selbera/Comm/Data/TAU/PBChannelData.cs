using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The readings of one channel in a record.
    /// </summary>
    public class PBChannelData
    {
        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public List<PBDataItem> Data { get; set; }
    }
}
