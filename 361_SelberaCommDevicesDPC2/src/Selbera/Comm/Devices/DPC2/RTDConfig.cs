using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The resistance thermometer settings of a source function.
    /// </summary>
    public class RTDConfig
    {
        /// <summary>
        /// Gets or sets the rtd sensor type.
        /// </summary>
        public RTDSensorType RTDSensorType { get; set; }

        /// <summary>
        /// Gets or sets the wire type.
        /// </summary>
        public OhmWires WireType { get; set; }

        /// <summary>
        /// Gets or sets the rtd unit.
        /// </summary>
        public Unit RTDUnit { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public int Resolution { get; set; }
    }
}
