using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The measured data of a result.
    /// </summary>
    public class DITResultData
    {
        /// <summary>
        /// Gets or sets the contact point lists.
        /// </summary>
        public List<DITResultContactPointList> ContactPointLists { get; set; }

        /// <summary>
        /// Gets or sets the process point list.
        /// </summary>
        public DITResultProcessPointList ProcessPointList { get; set; }
    }
}
