using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A pressure module position.
    /// </summary>
    public enum PressureModelType
    {
        /// <summary>
        /// Internal.
        /// </summary>
        Internal,
        /// <summary>
        /// External a.
        /// </summary>
        ExternalA,
        /// <summary>
        /// External b.
        /// </summary>
        ExternalB
    }
}
