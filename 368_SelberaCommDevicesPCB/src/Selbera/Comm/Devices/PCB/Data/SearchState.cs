using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A step of the HART device search.
    /// </summary>
    public enum SearchState
    {
        /// <summary>
        /// Start search.
        /// </summary>
        StartSearch,
        /// <summary>
        /// Start.
        /// </summary>
        Start,
        /// <summary>
        /// Stop.
        /// </summary>
        Stop
    }
}
