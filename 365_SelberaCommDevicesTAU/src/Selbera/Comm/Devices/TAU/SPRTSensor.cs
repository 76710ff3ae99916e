using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// A standard platinum resistance thermometer.
    /// </summary>
    public class SPRTSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the lr type.
        /// </summary>
        public int LRType { get; set; }

        /// <summary>
        /// Gets or sets the hr type.
        /// </summary>
        public byte HRType { get; set; }

        /// <summary>
        /// Gets or sets the a.
        /// </summary>
        public double a { get; set; }

        /// <summary>
        /// Gets or sets the b.
        /// </summary>
        public double b { get; set; }

        /// <summary>
        /// Gets or sets the c.
        /// </summary>
        public double c { get; set; }

        /// <summary>
        /// Gets or sets the rtp.
        /// </summary>
        public double Rtp { get; set; }

        /// <summary>
        /// Gets or sets the w660 323.
        /// </summary>
        public double W660_323 { get; set; }

        /// <summary>
        /// Gets or sets the a4.
        /// </summary>
        public double a4 { get; set; }

        /// <summary>
        /// Gets or sets the b4.
        /// </summary>
        public double b4 { get; set; }

        /// <summary>
        /// Gets or sets the d.
        /// </summary>
        public double d { get; set; }
    }
}
