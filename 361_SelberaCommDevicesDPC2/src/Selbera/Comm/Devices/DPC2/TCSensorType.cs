using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A thermocouple type.
    /// </summary>
    public enum TCSensorType
    {
        /// <summary>
        /// K.
        /// </summary>
        K,
        /// <summary>
        /// L.
        /// </summary>
        L
    }
}
