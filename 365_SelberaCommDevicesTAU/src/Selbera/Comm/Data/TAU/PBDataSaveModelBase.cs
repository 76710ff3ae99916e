using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record file of the TAU, as saved by the device.
    /// </summary>
    public class PBDataSaveModelBase
    {
        /// <summary>
        /// Gets or sets the file guid.
        /// </summary>
        public Guid FileGuid { get; set; }

        /// <summary>
        /// Gets or sets the last update time.
        /// </summary>
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the test count.
        /// </summary>
        public int TestCount { get; set; }

        /// <summary>
        /// Gets or sets the test name.
        /// </summary>
        public string TestName { get; set; }
    }
}
