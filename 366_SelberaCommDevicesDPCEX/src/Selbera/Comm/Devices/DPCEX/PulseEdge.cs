using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The edge a pulse is counted on.
    /// </summary>
    public enum PulseEdge
    {
        /// <summary>
        /// Rising.
        /// </summary>
        Rising,
        /// <summary>
        /// Falling.
        /// </summary>
        Falling
    }
}
