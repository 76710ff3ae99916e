using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The thermocouple settings of a measure or source function.
    /// </summary>
    public class TCConfig
    {
        /// <summary>
        /// Gets or sets the wire type.
        /// </summary>
        public OhmWires WireType { get; set; }

        /// <summary>
        /// Gets or sets the cjc type.
        /// </summary>
        public CJCType CJCType { get; set; }

        /// <summary>
        /// Gets or sets the cjc value.
        /// </summary>
        public double CJCValue { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public int Resolution { get; set; }

        /// <summary>
        /// Gets or sets the tc sensor type.
        /// </summary>
        public TCSensorType TCSensorType { get; set; }

        /// <summary>
        /// Gets or sets the tc unit.
        /// </summary>
        public Unit TCUnit { get; set; }
    }
}
