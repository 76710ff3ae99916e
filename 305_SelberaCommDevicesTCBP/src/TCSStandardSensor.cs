using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TCB_P
{
    /// <summary>
    /// A standard type S thermocouple.
    /// </summary>
    public class TCSStandardSensor : TemperatureSensorInfo
    {
        /// <summary>
        /// Gets or sets the param type.
        /// </summary>
        public StandardTCType ParamType { get; set; }

        /// <summary>
        /// Gets or sets the base tc name.
        /// </summary>
        public string BaseTCName { get; set; }

        /// <summary>
        /// Gets or sets the sensor parameter.
        /// </summary>
        public Dictionary<double, double> SensorParameter { get; set; }
    }
}
