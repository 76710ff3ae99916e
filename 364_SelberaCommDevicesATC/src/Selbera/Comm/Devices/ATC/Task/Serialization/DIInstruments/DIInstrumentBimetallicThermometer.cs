using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A bimetallic thermometer.
    /// </summary>
    public class DIInstrumentBimetallicThermometer : DIInstrument
    {
        /// <summary>
        /// Gets or sets the scale interval.
        /// </summary>
        public double ScaleInterval { get; set; }
    }
}
