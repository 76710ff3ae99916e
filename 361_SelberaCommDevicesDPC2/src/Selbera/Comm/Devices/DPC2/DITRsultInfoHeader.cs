using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The header of a result of a task.
    /// </summary>
    public class DITRsultInfoHeader
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the instrument id.
        /// </summary>
        public Guid InstrumentID { get; set; }

        /// <summary>
        /// Gets or sets the execute date time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; }

        /// <summary>
        /// Gets or sets the is passed.
        /// </summary>
        public bool IsPassed { get; set; }

        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public ResultType ResultType { get; set; }
    }
}
