using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// The sensor of a resistance thermometer.
    /// </summary>
    public class DIRTDSensorInfo
    {
        /// <summary>
        /// Gets or sets the sensor type.
        /// </summary>
        public RTDSensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets the a.
        /// </summary>
        public double A { get; set; }

        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        public double B { get; set; }

        /// <summary>
        /// Gets or sets the c.
        /// </summary>
        public double C { get; set; }

        /// <summary>
        /// Gets or sets the r0.
        /// </summary>
        public double R0 { get; set; }
    }
}
