using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A standard (predefined) transfer function.
    /// </summary>
    public class DIStandardXferFunction : DIXferFunction
    {
        /// <summary>
        /// Gets or sets the input info.
        /// </summary>
        public DITRange InputInfo { get; set; }

        /// <summary>
        /// Gets or sets the output info.
        /// </summary>
        public DITRange OutputInfo { get; set; }
    }
}
