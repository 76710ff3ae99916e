using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The state of the data acquisition scan.
    /// </summary>
    public enum DAQScanState
    {
        /// <summary>
        /// Stop.
        /// </summary>
        Stop,
        /// <summary>
        /// Start.
        /// </summary>
        Start,
        /// <summary>
        /// Pause.
        /// </summary>
        Pause
    }
}
