using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A pressure switch.
    /// </summary>
    public class DIPressureSwitch : DIPressureInstrument
    {
        /// <summary>
        /// Gets or sets the switch category.
        /// </summary>
        public SwitchCategory SwitchCategory { get; set; }

        /// <summary>
        /// Gets or sets the set action type.
        /// </summary>
        public SwitchSetActionType SetActionType { get; set; }

        /// <summary>
        /// Gets or sets the set point.
        /// </summary>
        public double SetPoint { get; set; }

        /// <summary>
        /// Gets or sets the setpoint decimals.
        /// </summary>
        public int SetpointDecimals { get; set; }

        /// <summary>
        /// Gets or sets the deadband min.
        /// </summary>
        public double DeadbandMin { get; set; }

        /// <summary>
        /// Gets or sets the deadband max.
        /// </summary>
        public double DeadbandMax { get; set; }

        /// <summary>
        /// Gets or sets the test time.
        /// </summary>
        public int TestTime { get; set; }
    }
}
