using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A temperature instrument.
    /// </summary>
    public class DITemperatureInstrument : DIInstrument
    {
        /// <summary>
        /// Gets or sets the is tc.
        /// </summary>
        public bool IsTC { get; set; }

        /// <summary>
        /// Gets or sets the wire.
        /// </summary>
        public Wires Wire { get; set; }

        /// <summary>
        /// Gets or sets the cjc type.
        /// </summary>
        public CJCType CJCType { get; set; }

        /// <summary>
        /// Gets or sets the cjc fixed value.
        /// </summary>
        public float CjcFixedValue { get; set; }

        /// <summary>
        /// Gets or sets the cjc sensor name.
        /// </summary>
        public string CJCSensorName { get; set; }

        /// <summary>
        /// Gets or sets the cjc sensor sn.
        /// </summary>
        public string CJCSensorSN { get; set; }

        /// <summary>
        /// Gets or sets the t sensor name.
        /// </summary>
        public string TSensorName { get; set; }

        /// <summary>
        /// Gets or sets the t sensor sn.
        /// </summary>
        public string TSensorSN { get; set; }
    }
}
