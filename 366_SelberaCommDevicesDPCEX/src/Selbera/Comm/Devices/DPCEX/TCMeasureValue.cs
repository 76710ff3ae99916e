using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A thermocouple measurement.
    /// </summary>
    public class TCMeasureValue
    {
        /// <summary>
        /// Gets or sets the cjc value.
        /// </summary>
        public double CJCValue { get; set; }

        /// <summary>
        /// Gets or sets the electric value.
        /// </summary>
        public double ElectricValue { get; set; }

        /// <summary>
        /// Gets or sets the temperature unit.
        /// </summary>
        public string TemperatureUnit { get; set; }
    }
}
