using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A pressure transmitter.
    /// </summary>
    public class DIPressureTransmitter : DIPressureInstrument
    {
        /// <summary>
        /// Gets or sets the transmitter type.
        /// </summary>
        public TransmitterType TransmitterType { get; set; }

        /// <summary>
        /// Gets or sets the hart process type.
        /// </summary>
        public HARTProcessType HartProcessType { get; set; }
    }
}
