using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A tolerance given as an accuracy of the reading.
    /// </summary>
    public class DIReadingErrorTolerance : DITErrorTolerance
    {
        /// <summary>
        /// Gets or sets the accuracy.
        /// </summary>
        public double Accuracy { get; set; }

        /// <summary>
        /// Gets or sets the accuracy decimals.
        /// </summary>
        public double AccuracyDecimals { get; set; }
    }
}
