using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;
using Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors;
using Selbera.Comm.Devices.ATC.Task.Serialization.DITxFunctions;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIInstruments
{
    /// <summary>
    /// The standard (reference) settings of a task.
    /// </summary>
    public class DIStandardSettings
    {
        /// <summary>
        /// Gets or sets the controller stability time seconds.
        /// </summary>
        public ushort ControllerStabilityTimeSeconds { get; set; }

        /// <summary>
        /// Gets or sets the controller stability tolerance.
        /// </summary>
        public float ControllerStabilityTolerance { get; set; }

        /// <summary>
        /// Gets or sets the controller target deviation.
        /// </summary>
        public float ControllerTargetDeviation { get; set; }
    }
}
