using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Process test settings of a transmitter.
    /// </summary>
    public class DITTransmitterProcessTestSettings : DITProcessTestSettings
    {
        /// <summary>
        /// Gets or sets the running supply value.
        /// </summary>
        public double RunningSupplyValue { get; set; }

        /// <summary>
        /// Gets or sets the wire type.
        /// </summary>
        public TransmitterWireType WireType { get; set; }
    }
}
