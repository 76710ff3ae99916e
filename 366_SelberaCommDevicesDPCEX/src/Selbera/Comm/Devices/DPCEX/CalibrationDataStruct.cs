using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The measured data of a test point.
    /// </summary>
    public class CalibrationDataStruct
    {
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

        /// <summary>
        /// Gets or sets the list points.
        /// </summary>
        public double[] ListPoints { get; set; }

        /// <summary>
        /// Gets or sets the list stands.
        /// </summary>
        public double[] ListStands { get; set; }

        /// <summary>
        /// Gets or sets the indicator value.
        /// </summary>
        public double? IndicatorValue { get; set; }

        /// <summary>
        /// Gets or sets the point count.
        /// </summary>
        public int PointCount { get; set; }

        /// <summary>
        /// Gets or sets the stand value.
        /// </summary>
        public double? StandValue { get; set; }
    }
}
