using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// How a transmitter is connected to the APC2.
    /// </summary>
    public enum TransmitterConnectType
    {
        /// <summary>
        /// Two wire.
        /// </summary>
        TwoWire,
        /// <summary>
        /// Hart.
        /// </summary>
        HART,
        /// <summary>
        /// Pa.
        /// </summary>
        PA
    }
}
