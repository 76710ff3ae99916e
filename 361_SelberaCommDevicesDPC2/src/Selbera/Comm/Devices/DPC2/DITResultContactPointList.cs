using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The contact points of a result.
    /// </summary>
    public class DITResultContactPointList
    {
        /// <summary>
        /// Gets or sets the point.
        /// </summary>
        public int Point { get; set; }

        /// <summary>
        /// Gets or sets the result points.
        /// </summary>
        public List<DITResultContactPoint> ResultPoints { get; set; }
    }
}
