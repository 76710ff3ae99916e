using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A test point.
    /// </summary>
    public class TPoint
    {
        /// <summary>
        /// Gets or sets the input.
        /// </summary>
        public double Input { get; set; }

        /// <summary>
        /// Gets or sets the output.
        /// </summary>
        public double Output { get; set; }
    }
}
