using System;
using System.Collections.Generic;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// The output settings of a HART device (HART command 15).
    /// </summary>
    public class OutputInfo
    {
        /// <summary>
        /// Gets or sets the alarm selection code.
        /// </summary>
        public int AlarmSelectionCode { get; set; }

        /// <summary>
        /// Gets or sets the transfer function code (0 linear, 1 square root, ...).
        /// </summary>
        public int Transfer_Function_Code { get; set; }

        /// <summary>
        /// Gets or sets the HART units code of the upper and lower range values.
        /// </summary>
        public int RangeUnitId { get; set; }

        /// <summary>
        /// Gets or sets the upper range value.
        /// </summary>
        public double URV { get; set; }

        /// <summary>
        /// Gets or sets the lower range value.
        /// </summary>
        public double LRV { get; set; }

        /// <summary>
        /// Gets or sets the damping value, in seconds.
        /// </summary>
        public double Damping { get; set; }

        /// <summary>
        /// Gets or sets the write protect code.
        /// </summary>
        public int WriteProtectCode { get; set; }
    }
}
