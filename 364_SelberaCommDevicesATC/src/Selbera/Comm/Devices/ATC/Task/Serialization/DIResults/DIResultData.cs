using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITasks;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIResults
{
    /// <summary>
    /// The measured data of a result.
    /// </summary>
    public class DIResultData
    {
        /// <summary>
        /// Gets or sets the process result point lists.
        /// </summary>
        public List<DIProcessResultPointList> ProcessResultPointLists { get; set; }

        /// <summary>
        /// Gets or sets the contact result point lists.
        /// </summary>
        public List<DIContactResultPointList> ContactResultPointLists { get; set; }
    }
}
