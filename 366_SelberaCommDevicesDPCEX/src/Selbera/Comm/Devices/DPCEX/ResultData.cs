using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The measured values of one test point.
    /// </summary>
    public class ResultData
    {
        /// <summary>
        /// Gets or sets the ups.
        /// </summary>
        public List<TPoint> Ups { get; set; }

        /// <summary>
        /// Gets or sets the downs.
        /// </summary>
        public List<TPoint> Downs { get; set; }
    }
}
