using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A thermocouple.
    /// </summary>
    public class DIInstrumentTC : DIInstrument
    {
        /// <summary>
        /// Gets or sets the tc type.
        /// </summary>
        public TCType TCType { get; set; }
    }
}
