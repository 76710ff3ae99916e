using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How the calibrator talks to a fieldbus device.
    /// </summary>
    public enum FieldBusConnectType
    {
        /// <summary>
        /// Transmission.
        /// </summary>
        TRANSMISSION,
        /// <summary>
        /// Bsccmd.
        /// </summary>
        BSCCMD
    }
}
