using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A task of the DPCEX documenting calibrator.
    /// </summary>
    public class TTask
    {
        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        public uint Category { get; set; }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public int Result { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// Gets or sets the create date.
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// Gets or sets the update date.
        /// </summary>
        public string updateDate { get; set; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        public int Revision { get; set; }

        /// <summary>
        /// Gets or sets the create flag.
        /// </summary>
        public bool createFlag { get; set; }
    }
}
