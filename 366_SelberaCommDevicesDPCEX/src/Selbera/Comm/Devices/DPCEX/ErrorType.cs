using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How a tolerance is given.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// Full percent.
        /// </summary>
        FullPercent
    }
}
