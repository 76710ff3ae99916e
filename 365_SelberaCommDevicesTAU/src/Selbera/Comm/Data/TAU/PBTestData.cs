using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The readings of one reading cycle in a temperature field record, by channel name.
    /// </summary>
    public class PBTestData
    {
        /// <summary>
        /// Gets or sets the temperature test data.
        /// </summary>
        public Dictionary<string, PBTestValue> TemperatureTestData { get; set; }

        /// <summary>
        /// Gets or sets the humi test data.
        /// </summary>
        public Dictionary<string, PBTestValue> HumiTestData { get; set; }
    }
}
