using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// A temperature switch.
    /// </summary>
    public class DIInstrumentSwitch : DIInstrument
    {
        /// <summary>
        /// Gets or sets the dead band max.
        /// </summary>
        public double DeadBandMax { get; set; }

        /// <summary>
        /// Gets or sets the dead band min.
        /// </summary>
        public double DeadBandMin { get; set; }

        /// <summary>
        /// Gets or sets the set point.
        /// </summary>
        public double SetPoint { get; set; }

        /// <summary>
        /// Gets or sets the setpoint error.
        /// </summary>
        public double SetpointError { get; set; }

        /// <summary>
        /// Gets or sets the setpoint lower.
        /// </summary>
        public double SetpointLower { get; set; }

        /// <summary>
        /// Gets or sets the setpoint upper.
        /// </summary>
        public double SetpointUpper { get; set; }

        /// <summary>
        /// Gets or sets the switch category.
        /// </summary>
        public SwitchCategory SwitchCategory { get; set; }

        /// <summary>
        /// Gets or sets the switch type.
        /// </summary>
        public SwitchType SwitchType { get; set; }
    }
}
