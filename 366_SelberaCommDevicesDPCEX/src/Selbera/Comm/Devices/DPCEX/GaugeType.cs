using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The kind of a gauge.
    /// </summary>
    public enum GaugeType
    {
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure
    }
}
