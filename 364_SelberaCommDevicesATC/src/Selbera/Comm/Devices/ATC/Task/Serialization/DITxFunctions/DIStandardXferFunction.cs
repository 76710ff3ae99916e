using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions
{
    /// <summary>
    /// A standard transfer function.
    /// </summary>
    public class DIStandardXferFunction : DIXferFunction
    {
        /// <summary>
        /// Gets or sets the input info.
        /// </summary>
        public DIRange InputInfo { get; set; }

        /// <summary>
        /// Gets or sets the output info.
        /// </summary>
        public DIRange OutputInfo { get; set; }
    }
}
