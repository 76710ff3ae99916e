using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How a task was run.
    /// </summary>
    public class RunInfo
    {
        /// <summary>
        /// Gets or sets the lists.
        /// </summary>
        public double[] Lists { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        public LoopMode Mode { get; set; }

        /// <summary>
        /// Gets or sets the calibration num.
        /// </summary>
        public uint calibrationNum { get; set; }

        /// <summary>
        /// Gets or sets the loop num.
        /// </summary>
        public uint loopNum { get; set; }
    }
}
