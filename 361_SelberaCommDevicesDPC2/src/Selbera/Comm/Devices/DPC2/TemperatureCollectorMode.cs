using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The stage in which a temperature point was collected.
    /// </summary>
    public enum TemperatureCollectorMode
    {
        /// <summary>
        /// Asc collect.
        /// </summary>
        AscCollect,
        /// <summary>
        /// Desc collect.
        /// </summary>
        DescCollect
    }
}
