using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The state of the pulse output.
    /// </summary>
    public enum PulseStatus
    {
        /// <summary>
        /// Iddle.
        /// </summary>
        Iddle,
        /// <summary>
        /// Iterative.
        /// </summary>
        Iterative
    }
}
