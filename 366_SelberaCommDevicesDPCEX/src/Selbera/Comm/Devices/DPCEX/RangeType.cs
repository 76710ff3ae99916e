using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// Which range of a module is read.
    /// </summary>
    public enum RangeType
    {
        /// <summary>
        /// Full.
        /// </summary>
        FULL,
        /// <summary>
        /// Source.
        /// </summary>
        Source
    }
}
