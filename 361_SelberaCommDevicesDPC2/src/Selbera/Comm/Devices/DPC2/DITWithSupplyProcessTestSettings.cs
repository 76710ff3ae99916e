using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Process test settings with a loop supply.
    /// </summary>
    public class DITWithSupplyProcessTestSettings : DITProcessTestSettings
    {
        /// <summary>
        /// Gets or sets the e source loop power.
        /// </summary>
        public bool ESourceLoopPower { get; set; }

        /// <summary>
        /// Gets or sets the running supply type.
        /// </summary>
        public SupplyType RunningSupplyType { get; set; }

        /// <summary>
        /// Gets or sets the running supply value.
        /// </summary>
        public double RunningSupplyValue { get; set; }
    }
}
