using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// An NTC thermistor given by the Steinhart-Hart equation.
    /// </summary>
    public class NTC_SH2Sensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the a.
        /// </summary>
        public double? a { get; set; }

        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        public double? b { get; set; }

        /// <summary>
        /// Gets or sets the c.
        /// </summary>
        public double? c { get; set; }
    }
}
