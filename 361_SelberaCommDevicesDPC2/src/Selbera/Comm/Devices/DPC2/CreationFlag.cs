using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Where a task was created.
    /// </summary>
    public enum CreationFlag
    {
        /// <summary>
        /// Calibrator.
        /// </summary>
        Calibrator,
        /// <summary>
        /// Computer.
        /// </summary>
        Computer,
        /// <summary>
        /// From device.
        /// </summary>
        FromDevice
    }
}
