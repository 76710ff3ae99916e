using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of a pressure.
    /// </summary>
    public enum DIPressureType
    {
        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Differential.
        /// </summary>
        Differential
    }
}
