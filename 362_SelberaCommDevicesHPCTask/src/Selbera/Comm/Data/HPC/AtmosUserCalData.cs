using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// The user calibration of the HPC barometer.
    /// </summary>
    public class AtmosUserCalData
    {
        /// <summary>
        /// Gets or sets the list points.
        /// </summary>
        public double[] ListPoints { get; set; }

        /// <summary>
        /// Gets or sets the list stands.
        /// </summary>
        public double[] ListStands { get; set; }

        /// <summary>
        /// Gets or sets the year.
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Gets or sets the month.
        /// </summary>
        public int Month { get; set; }

        /// <summary>
        /// Gets or sets the day.
        /// </summary>
        public int Day { get; set; }
    }
}
