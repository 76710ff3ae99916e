using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// A model of the HPC.
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// Un known.
        /// </summary>
        UnKnown,
        /// <summary>
        /// Spch901.
        /// </summary>
        SPCH901
    }
}
