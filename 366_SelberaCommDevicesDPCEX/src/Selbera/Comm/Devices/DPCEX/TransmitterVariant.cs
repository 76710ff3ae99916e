using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The kind of a pressure transmitter.
    /// </summary>
    public enum TransmitterVariant
    {
        /// <summary>
        /// Just pressure transmitter.
        /// </summary>
        JustPressureTransmitter,
        /// <summary>
        /// Hart transmitter.
        /// </summary>
        HARTTransmitter
    }
}
