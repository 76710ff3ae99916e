using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record of a switch test.
    /// </summary>
    public class PBDataSaveModel_SW : PBDataSaveModelBase
    {
        /// <summary>
        /// Gets or sets the switch actions, by test (record) id and then by cycle.
        /// </summary>
        public Dictionary<string, Dictionary<int, SwActionInfo>> Data { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the sw category.
        /// </summary>
        public SwitchCategory SwCategory { get; set; }

        /// <summary>
        /// Gets or sets the ref sensor info.
        /// </summary>
        public string RefSensorInfo { get; set; }
    }
}
