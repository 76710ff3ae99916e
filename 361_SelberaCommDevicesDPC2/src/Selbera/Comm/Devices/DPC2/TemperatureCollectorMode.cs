using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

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
