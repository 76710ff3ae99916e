using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition
{
    /// <summary>
    /// The conditions of a result search.
    /// </summary>
    public class DIResultSearchCandition
    {
        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public TResultType? ResultType { get; set; }

        /// <summary>
        /// Gets or sets the device category.
        /// </summary>
        public List<int> DeviceCategory { get; set; }

        /// <summary>
        /// Gets or sets the device name.
        /// </summary>
        public string DeviceName { get; set; }

        /// <summary>
        /// Gets or sets the device sn.
        /// </summary>
        public string DeviceSN { get; set; }

        /// <summary>
        /// Gets or sets the executed end time.
        /// </summary>
        public DateTime? ExecutedEndTime { get; set; }

        /// <summary>
        /// Gets or sets the executed start time.
        /// </summary>
        public DateTime? ExecutedStartTime { get; set; }

        /// <summary>
        /// Gets or sets the is passed.
        /// </summary>
        public bool IsPassed { get; set; }

        /// <summary>
        /// Gets or sets the latest count.
        /// </summary>
        public int LatestCount { get; set; }

        /// <summary>
        /// Gets or sets the test name.
        /// </summary>
        public string TestName { get; set; }
    }
}
