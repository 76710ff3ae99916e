using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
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
        /// Stop.
        /// </summary>
        Stop
    }
}
