using System;
using System.Collections.Generic;
using Selbera.Comm.Devices.DMM.Data;

namespace Selbera.Comm.Data.TAU
{
    /// <summary>
    /// The kind of a switch test.
    /// </summary>
    public enum SwitchCategory
    {
        /// <summary>
        /// Switch25 v.
        /// </summary>
        Switch25V,
        /// <summary>
        /// Switch125 v.
        /// </summary>
        Switch125V,
        /// <summary>
        /// Offset10mv.
        /// </summary>
        Offset10mv
    }
}
