using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITasks
{
    /// <summary>
    /// The settings of a process test.
    /// </summary>
    public class DIProcessTestSettings
    {
        /// <summary>
        /// Gets or sets the process mode.
        /// </summary>
        public ProcessMode ProcessMode { get; set; }

        /// <summary>
        /// Gets or sets the reading times.
        /// </summary>
        public ushort ReadingTimes { get; set; }

        /// <summary>
        /// Gets or sets the repeats.
        /// </summary>
        public ushort Repeats { get; set; }

        /// <summary>
        /// Gets or sets the first test points.
        /// </summary>
        public List<DIPoint> FirstTestPoints { get; set; }

        /// <summary>
        /// Gets or sets the second test points.
        /// </summary>
        public List<DIPoint> SecondTestPoints { get; set; }

        /// <summary>
        /// Gets or sets the dwell time seconds.
        /// </summary>
        public ushort DwellTimeSeconds { get; set; }

        /// <summary>
        /// Gets or sets the fourth test points.
        /// </summary>
        public List<DIPoint> FourthTestPoints { get; set; }

        /// <summary>
        /// Gets or sets the third test points.
        /// </summary>
        public List<DIPoint> ThirdTestPoints { get; set; }
    }
}
