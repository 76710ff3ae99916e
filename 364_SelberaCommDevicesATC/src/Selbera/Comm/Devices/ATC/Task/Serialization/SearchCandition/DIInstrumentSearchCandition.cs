using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.SearchCandition
{
    /// <summary>
    /// The conditions of an instrument search.
    /// </summary>
    public class DIInstrumentSearchCandition
    {
        /// <summary>
        /// Gets or sets the categorys.
        /// </summary>
        public List<int> Categorys { get; set; }

        /// <summary>
        /// Gets or sets the latest count.
        /// </summary>
        public int LatestCount { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// Gets or sets the update end time.
        /// </summary>
        public DateTime? UpdateEndTime { get; set; }

        /// <summary>
        /// Gets or sets the update start time.
        /// </summary>
        public DateTime? UpdateStartTime { get; set; }
    }
}
