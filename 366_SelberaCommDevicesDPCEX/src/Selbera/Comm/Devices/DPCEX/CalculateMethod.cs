using System;
using System.Collections.Generic;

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
