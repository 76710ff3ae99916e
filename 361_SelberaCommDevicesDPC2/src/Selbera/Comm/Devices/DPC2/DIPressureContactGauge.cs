using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// An electric contact pressure gauge.
    /// </summary>
    public class DIPressureContactGauge : DIPressureInstrument
    {
        /// <summary>
        /// Gets or sets the scale division.
        /// </summary>
        public double ScaleDivision { get; set; }

        /// <summary>
        /// Gets or sets the contact points.
        /// </summary>
        public DIElectricContactPoint[] ContactPoints { get; set; }
    }
}
