using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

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
        FromDevice,
        /// <summary>
        /// Manual.
        /// </summary>
        Manual
    }
}
