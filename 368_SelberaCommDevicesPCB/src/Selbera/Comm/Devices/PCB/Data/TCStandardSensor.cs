using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A standard thermocouple (type S or B) with its calibration parameters.
    /// </summary>
    public class TCStandardSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the sensor parameter.
        /// </summary>
        public Dictionary<double, double> SensorParameter { get; set; }
    }
}
