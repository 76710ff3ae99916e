using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A resistance thermometer given by the Callendar-Van Dusen equation.
    /// </summary>
    public class RTDCVDSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the r0.
        /// </summary>
        public double R0 { get; set; }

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
    }
}
