using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// All electrical readings of the calibrator.
    /// </summary>
    public class AllElectricityData
    {
        /// <summary>
        /// Gets or sets the ch1.
        /// </summary>
        public ChannelData CH1 { get; set; }

        /// <summary>
        /// Gets or sets the ch2.
        /// </summary>
        public ChannelData CH2 { get; set; }

        /// <summary>
        /// Gets or sets the standard sensor data.
        /// </summary>
        public ChannelData StandardSensorData { get; set; }

        /// <summary>
        /// Gets or sets the is online of external standard sensor.
        /// </summary>
        public bool IsOnlineOfExternalStandardSensor { get; set; }
    }
}
