using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The header of a test result.
    /// </summary>
    public class DITestResultInfoHeader
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the execute date time.
        /// </summary>
        public DateTime ExecuteDateTime { get; set; }

        /// <summary>
        /// Gets or sets the result type.
        /// </summary>
        public TaskResultTypes ResultType { get; set; }
    }
}
