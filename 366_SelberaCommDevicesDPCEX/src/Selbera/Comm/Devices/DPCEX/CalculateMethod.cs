using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How a result is worked out.
    /// </summary>
    public enum CalculateMethod
    {
        /// <summary>
        /// Linear one curve four segment.
        /// </summary>
        LinearOneCurveFourSegment
    }
}
