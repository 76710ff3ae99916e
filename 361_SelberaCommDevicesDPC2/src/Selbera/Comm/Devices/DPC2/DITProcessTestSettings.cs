using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The process test settings: points, stroke and repeats.
    /// </summary>
    public class DITProcessTestSettings
    {
        /// <summary>
        /// Gets or sets the readout format.
        /// </summary>
        public ReadoutFormatType ReadoutFormat { get; set; }

        /// <summary>
        /// Gets or sets the tap enable.
        /// </summary>
        public bool TapEnable { get; set; }

        /// <summary>
        /// Gets or sets the dwell time seconds.
        /// </summary>
        public int DwellTimeSeconds { get; set; }

        /// <summary>
        /// Gets or sets the reading interval seconds.
        /// </summary>
        public int ReadingIntervalSeconds { get; set; }

        /// <summary>
        /// Gets or sets the reading times.
        /// </summary>
        public ushort ReadingTimes { get; set; }

        /// <summary>
        /// Gets or sets the process mode.
        /// </summary>
        public DIStroke ProcessMode { get; set; }

        /// <summary>
        /// Gets or sets the repeats.
        /// </summary>
        public int Repeats { get; set; }

        /// <summary>
        /// Gets or sets the test point list.
        /// </summary>
        public List<DITPoint> TestPointList { get; set; }
    }
}
