using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The resistance thermometer settings of a source channel.
    /// </summary>
    public class RTDConfigStruct
    {
        /// <summary>
        /// Gets or sets the decimal digits.
        /// </summary>
        public int DecimalDigits { get; set; }

        /// <summary>
        /// Gets or sets the ohm ranges.
        /// </summary>
        public OhmRanges OhmRanges { get; set; }

        /// <summary>
        /// Gets or sets the ohm wires.
        /// </summary>
        public Selbera.Comm.Data.Common.OhmWires OhmWires { get; set; }

        /// <summary>
        /// Gets or sets the rtd sensor types.
        /// </summary>
        public RTDSensorTypes RTDSensorTypes { get; set; }

        /// <summary>
        /// Gets or sets the rtd unit.
        /// </summary>
        public Selbera.Domain.Unit RTDUnit { get; set; }
    }
}
