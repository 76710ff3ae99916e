using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A resistance range.
    /// </summary>
    public enum OhmRanges
    {
        /// <summary>
        /// Ohm400.
        /// </summary>
        OHM400,
        /// <summary>
        /// Ohms400.
        /// </summary>
        Ohms400,
        /// <summary>
        /// Ohm4000.
        /// </summary>
        OHM4000,
        /// <summary>
        /// Ohms4 k.
        /// </summary>
        Ohms4K
    }
}
