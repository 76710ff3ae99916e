using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// A function of the TAU's user interface.
    /// </summary>
    public enum UIFunctionType
    {
        /// <summary>
        /// Daq.
        /// </summary>
        DAQ,
        /// <summary>
        /// Smart connect.
        /// </summary>
        SmartConnect
    }
}
