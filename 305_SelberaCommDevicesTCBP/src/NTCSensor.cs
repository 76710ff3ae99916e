using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// An NTC thermistor.
    /// </summary>
    public class NTCSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        public double? B { get; set; }

        /// <summary>
        /// Gets or sets the rn.
        /// </summary>
        public double? Rn { get; set; }

        /// <summary>
        /// Gets or sets the tn.
        /// </summary>
        public double? Tn { get; set; }
    }
}
