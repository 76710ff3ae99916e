using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A fan speed step.
    /// </summary>
    public enum FanSpeed
    {
        /// <summary>
        /// Half speed.
        /// </summary>
        HalfSpeed,
        /// <summary>
        /// Full speed.
        /// </summary>
        FullSpeed
    }
}
