using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The output of a transducer.
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage
    }
}
