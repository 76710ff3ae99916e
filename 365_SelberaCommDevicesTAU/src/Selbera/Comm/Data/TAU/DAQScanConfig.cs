using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The scan settings of the TAU data acquisition.
    /// </summary>
    public class DAQScanConfig
    {
        /// <summary>
        /// Gets or sets the nplc.
        /// </summary>
        public NPLCType NPLC { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        public int Count { get; set; }
    }
}
