using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record of an extended temperature field test.
    /// </summary>
    public class PBDataSaveModel_ETF : PBDataSaveModelBase
    {
        /// <summary>
        /// Gets or sets the readings, one item a reading cycle.
        /// </summary>
        public List<PBTestData> Data { get; set; }

        /// <summary>
        /// Gets or sets the temperature channel name.
        /// </summary>
        public Dictionary<string, string> TemperatureChannelName { get; set; }

        /// <summary>
        /// Gets or sets the humidity channel name.
        /// </summary>
        public Dictionary<string, string> HumidityChannelName { get; set; }

        /// <summary>
        /// Gets or sets the temperature decimals.
        /// </summary>
        public int TemperatureDecimals { get; set; }

        /// <summary>
        /// Gets or sets the humidity decimals.
        /// </summary>
        public int HumidityDecimals { get; set; }

        /// <summary>
        /// Gets or sets the sys unit name.
        /// </summary>
        public string SysUnitName { get; set; }

        /// <summary>
        /// Gets or sets the temp set point.
        /// </summary>
        public double TEMPSetPoint { get; set; }

        /// <summary>
        /// Gets or sets the humi setpoint.
        /// </summary>
        public double HumiSetpoint { get; set; }

        /// <summary>
        /// Gets or sets the humidity test transducer name.
        /// </summary>
        public string HumidityTestTransducerName { get; set; }

        /// <summary>
        /// Gets or sets the humidity test transducer sn.
        /// </summary>
        public string HumidityTestTransducerSN { get; set; }

        /// <summary>
        /// Gets or sets the read count.
        /// </summary>
        public int ReadCount { get; set; }

        /// <summary>
        /// Gets or sets the reading interval second.
        /// </summary>
        public int ReadingIntervalSecond { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; }
    }
}
