using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// An electrical source function of the HPC.
    /// </summary>
    public enum SourceItem
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Milli ampere.
        /// </summary>
        MilliAmpere
    }
}
