using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// How the points of a test are run.
    /// </summary>
    public enum ProcessMode
    {
        /// <summary>
        /// Normal.
        /// </summary>
        NORMAL,
        /// <summary>
        /// Increase.
        /// </summary>
        Increase,
        /// <summary>
        /// Increase and decrease.
        /// </summary>
        IncreaseAndDecrease
    }
}
