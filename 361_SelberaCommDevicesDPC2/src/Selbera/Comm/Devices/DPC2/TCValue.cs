using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A thermocouple reading: the temperature, the electrical value and the cold junction.
    /// </summary>
    public class TCValue
    {
        /// <summary>
        /// Gets or sets the cjc unit.
        /// </summary>
        public Unit CJCUnit { get; set; }

        /// <summary>
        /// Gets or sets the temperature.
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// Gets or sets the electric value.
        /// </summary>
        public double ElectricValue { get; set; }

        /// <summary>
        /// Gets or sets the electric unit.
        /// </summary>
        public Unit ElectricUnit { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public Unit Unit { get; set; }

        /// <summary>
        /// Gets or sets the cjc value.
        /// </summary>
        public double CJCValue { get; set; }
    }
}
