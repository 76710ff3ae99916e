using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// A step of the HART device search.
    /// </summary>
    public enum SearchState
    {
        /// <summary>
        /// Start.
        /// </summary>
        Start,
        /// <summary>
        /// Start search.
        /// </summary>
        StartSearch,
        /// <summary>
        /// On.
        /// </summary>
        On
    }
}
