using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A record file on the TAU.
    /// </summary>
    public class FileResultItem
    {
        /// <summary>
        /// Gets or sets the update time.
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// Gets or sets the application type.
        /// </summary>
        public ApplicationTypes ApplicationType { get; set; }

        /// <summary>
        /// Gets or sets the file full name.
        /// </summary>
        public string FileFullName { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        public string Operator { get; set; }
    }
}
