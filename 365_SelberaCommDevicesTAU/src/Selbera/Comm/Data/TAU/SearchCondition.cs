using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The conditions of a sensor search.
    /// </summary>
    public class SearchCondition
    {
        /// <summary>
        /// Gets or sets the sensor string.
        /// </summary>
        public string SensorString { get; set; }
    }
}
