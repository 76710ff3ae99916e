using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A thermistor.
    /// </summary>
    public class DIInstrumentThermistor : DIInstrument
    {
        /// <summary>
        /// Gets or sets the param1.
        /// </summary>
        public double Param1 { get; set; }

        /// <summary>
        /// Gets or sets the param2.
        /// </summary>
        public double Param2 { get; set; }

        /// <summary>
        /// Gets or sets the param3.
        /// </summary>
        public double Param3 { get; set; }

        /// <summary>
        /// Gets or sets the thermistor type.
        /// </summary>
        public ThermistorType ThermistorType { get; set; }

        /// <summary>
        /// Gets or sets the wired type.
        /// </summary>
        public Wire WiredType { get; set; }
    }
}
