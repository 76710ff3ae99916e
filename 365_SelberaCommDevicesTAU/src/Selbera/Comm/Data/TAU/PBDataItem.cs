using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// One reading of a channel in a record.
    /// </summary>
    public class PBDataItem
    {
        /// <summary>
        /// Gets or sets the electrical value.
        /// </summary>
        public double ElectricalValue { get; set; }

        /// <summary>
        /// Gets or sets the temp value celsius.
        /// </summary>
        public double TempValueCelsius { get; set; }

        /// <summary>
        /// Gets or sets the cjc value celsius.
        /// </summary>
        public double CJCValueCelsius { get; set; }
    }
}
