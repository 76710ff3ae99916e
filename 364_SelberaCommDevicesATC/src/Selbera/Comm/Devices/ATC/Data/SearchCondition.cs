using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// The conditions of a sensor search.
    /// </summary>
    public class SearchCondition
    {
        /// <summary>
        /// Gets or sets the search all.
        /// </summary>
        public bool SearchAll { get; set; }

        /// <summary>
        /// Gets or sets the is read only.
        /// </summary>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the is read only enable.
        /// </summary>
        public bool IsReadOnlyEnable { get; set; }

        /// <summary>
        /// Gets or sets the types.
        /// </summary>
        public List<SensorType> Types { get; set; }
    }
}
