using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// A resistance thermometer.
    /// </summary>
    public class RTDSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the base sensor name.
        /// </summary>
        public string BaseSensorName { get; set; }

        /// <summary>
        /// Gets or sets the r0.
        /// </summary>
        public double R0 { get; set; }
    }
}
