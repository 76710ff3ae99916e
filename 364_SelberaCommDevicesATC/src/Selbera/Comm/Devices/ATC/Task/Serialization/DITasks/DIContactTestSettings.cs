using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DITasks
{
    /// <summary>
    /// The settings of a switch test.
    /// </summary>
    public class DIContactTestSettings
    {
        /// <summary>
        /// Gets or sets the setpoint lower.
        /// </summary>
        public float SetpointLower { get; set; }

        /// <summary>
        /// Gets or sets the setpoint upper.
        /// </summary>
        public float SetpointUpper { get; set; }

        /// <summary>
        /// Gets or sets the slew rate.
        /// </summary>
        public float SlewRate { get; set; }
    }
}
