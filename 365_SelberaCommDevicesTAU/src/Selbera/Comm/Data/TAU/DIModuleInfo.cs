using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A module (board) of the TAU.
    /// </summary>
    public class DIModuleInfo
    {
        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public int Category { get; set; }

        /// <summary>
        /// Gets or sets the hw version.
        /// </summary>
        public string HwVersion { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the sw version.
        /// </summary>
        public string SwVersion { get; set; }

        /// <summary>
        /// Gets or sets the total channel count.
        /// </summary>
        public int TotalChannelCount { get; set; }
    }
}
