using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The words a task is found by in the calibrator's fuzzy search.
    /// </summary>
    public class DITaskFuzzySearchKey
    {
        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        public string Owner { get; set; }

        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        public string Note { get; set; }
    }
}
