using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The cold junction compensation of a thermocouple.
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// Inner cjc.
        /// </summary>
        InnerCJC,
        /// <summary>
        /// Fix cjc.
        /// </summary>
        FixCJC
    }
}
