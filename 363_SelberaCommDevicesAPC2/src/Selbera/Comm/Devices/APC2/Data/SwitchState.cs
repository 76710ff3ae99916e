using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A step of the pressure switch test.
    /// </summary>
    public enum SwitchState
    {
        /// <summary>
        /// Start.
        /// </summary>
        Start,
        /// <summary>
        /// Stop.
        /// </summary>
        Stop,
        /// <summary>
        /// Stop narrow.
        /// </summary>
        StopNarrow,
        /// <summary>
        /// Stop fast.
        /// </summary>
        Stop_Fast
    }
}
