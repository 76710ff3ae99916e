using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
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
        /// Begin search.
        /// </summary>
        BeginSearch,
        /// <summary>
        /// Stop.
        /// </summary>
        Stop
    }
}
