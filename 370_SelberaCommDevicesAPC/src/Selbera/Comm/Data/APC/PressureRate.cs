using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The speed at which the APC controls pressure.
    /// </summary>
    public enum PressureRate
    {
        /// <summary>
        /// Slow.
        /// </summary>
        SLOW,
        /// <summary>
        /// Fast.
        /// </summary>
        FAST,
        /// <summary>
        /// Faster than fast.
        /// </summary>
        FASTEST,
        /// <summary>
        /// As fast as the calibrator can.
        /// </summary>
        MAX
    }
}
