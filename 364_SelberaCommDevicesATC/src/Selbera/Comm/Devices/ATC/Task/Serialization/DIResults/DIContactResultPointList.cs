using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIResults
{
    /// <summary>
    /// The measured switch contact points of one point.
    /// </summary>
    public class DIContactResultPointList
    {
        /// <summary>
        /// Gets or sets the result points.
        /// </summary>
        public List<DIContactResultPoint> ResultPoints { get; set; }
    }
}
