using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A dial pressure gauge.
    /// </summary>
    public class DIPressureDialGauge : DIPressureInstrument
    {
        /// <summary>
        /// Gets or sets the scale division.
        /// </summary>
        public double ScaleDivision { get; set; }
    }
}
