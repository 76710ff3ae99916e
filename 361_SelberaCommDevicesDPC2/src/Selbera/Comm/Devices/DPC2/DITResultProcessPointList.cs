using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The process points of a result.
    /// </summary>
    public class DITResultProcessPointList
    {
        /// <summary>
        /// Gets or sets the result points.
        /// </summary>
        public List<DITResultProcessPoint> ResultPoints { get; set; }
    }
}
