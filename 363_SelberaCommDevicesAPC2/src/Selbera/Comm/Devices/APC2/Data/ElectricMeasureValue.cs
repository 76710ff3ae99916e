using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// An electrical measurement of the APC2.
    /// </summary>
    public class ElectricMeasureValue
    {
        /// <summary>
        /// Gets or sets the measure value.
        /// </summary>
        public double MeasureValue { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public Unit Unit { get; set; }
    }
}
