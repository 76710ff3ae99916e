using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The conditions of a record file search.
    /// </summary>
    public class SensorSearchCondition
    {
        /// <summary>
        /// Gets or sets the is search type.
        /// </summary>
        public bool IsSearchType { get; set; }

        /// <summary>
        /// Gets or sets the searching type.
        /// </summary>
        public string SearchingType { get; set; }

        /// <summary>
        /// Gets or sets the is search test name enable.
        /// </summary>
        public bool IsSearchTestNameEnable { get; set; }

        /// <summary>
        /// Gets or sets the searching test name.
        /// </summary>
        public string SearchingTestName { get; set; }

        /// <summary>
        /// Gets or sets the is search operator enable.
        /// </summary>
        public bool IsSearchOperatorEnable { get; set; }

        /// <summary>
        /// Gets or sets the searching operator.
        /// </summary>
        public string SearchingOperator { get; set; }

        /// <summary>
        /// Gets or sets the is search time span enable.
        /// </summary>
        public bool IsSearchTimeSpanEnable { get; set; }

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// Gets or sets the is search lastest enable.
        /// </summary>
        public bool IsSearchLastestEnable { get; set; }

        /// <summary>
        /// Gets or sets the lastest count.
        /// </summary>
        public int LastestCount { get; set; }
    }
}
