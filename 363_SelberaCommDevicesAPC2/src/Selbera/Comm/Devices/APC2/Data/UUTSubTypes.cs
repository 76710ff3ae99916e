using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// An instrument sub type.
    /// </summary>
    public enum UUTSubTypes
    {
        /// <summary>
        /// Pressure gauge.
        /// </summary>
        PRESSURE_GAUGE,
        /// <summary>
        /// Transducer.
        /// </summary>
        TRANSDUCER,
        /// <summary>
        /// Transmitter.
        /// </summary>
        TRANSMITTER
    }
}
