using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A pressure module used for a result.
    /// </summary>
    public class ModuleInfo
    {
        /// <summary>
        /// Gets or sets the sn.
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// Gets or sets the range.
        /// </summary>
        public TRange Range { get; set; }
    }
}
