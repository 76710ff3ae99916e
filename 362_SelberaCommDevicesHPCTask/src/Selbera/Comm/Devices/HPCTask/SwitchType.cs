using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The contact of a pressure switch.
    /// </summary>
    public enum SwitchType
    {
        /// <summary>
        /// Normally open.
        /// </summary>
        NormallyOpen,
        /// <summary>
        /// Normally closed.
        /// </summary>
        NormallyClosed,
        /// <summary>
        /// Open.
        /// </summary>
        Open,
        /// <summary>
        /// Close.
        /// </summary>
        Close,
        /// <summary>
        /// Shut.
        /// </summary>
        Shut,
        /// <summary>
        /// Level high.
        /// </summary>
        LevelHigh,
        /// <summary>
        /// Level low.
        /// </summary>
        LevelLow,
        /// <summary>
        /// Status1 to normally close.
        /// </summary>
        Status1ToNormallyClose
    }
}
