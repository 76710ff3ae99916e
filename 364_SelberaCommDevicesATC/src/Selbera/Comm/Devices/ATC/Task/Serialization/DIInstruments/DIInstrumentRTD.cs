using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A resistance thermometer.
    /// </summary>
    public class DIInstrumentRTD : DIInstrument
    {
        /// <summary>
        /// Gets or sets the rtd wired type.
        /// </summary>
        public Wire RTDWiredType { get; set; }

        /// <summary>
        /// Gets or sets the sensor info.
        /// </summary>
        public DIRTDSensorInfo SensorInfo { get; set; }
    }
}
