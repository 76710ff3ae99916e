using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.ATC.Task.Types;

namespace Selbera.Comm.Devices.ATC.Task.Serialization.DIErrors
{
    /// <summary>
    /// The tolerances of an instrument.
    /// </summary>
    public class DITErrorTolerances
    {
        /// <summary>
        /// Gets or sets the deadband repeatability tolerance.
        /// </summary>
        public double DeadbandRepeatabilityTolerance { get; set; }

        /// <summary>
        /// Gets or sets the deadband tolerance high.
        /// </summary>
        public double DeadbandToleranceHigh { get; set; }

        /// <summary>
        /// Gets or sets the deadband tolerance low.
        /// </summary>
        public double DeadbandToleranceLow { get; set; }

        /// <summary>
        /// Gets or sets the hysteresis tolerance.
        /// </summary>
        public double HysteresisTolerance { get; set; }

        /// <summary>
        /// Gets or sets the max indication tolerance.
        /// </summary>
        public double MaxIndicationTolerance { get; set; }

        /// <summary>
        /// Gets or sets the repeatability tolerance.
        /// </summary>
        public double RepeatabilityTolerance { get; set; }

        /// <summary>
        /// Gets or sets the setpoint tolerance.
        /// </summary>
        public double SetpointTolerance { get; set; }

        /// <summary>
        /// Gets or sets the tolerance decimals.
        /// </summary>
        public int ToleranceDecimals { get; set; }
    }
}
