using System;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.HPC
{
    /// <summary>
    /// An electrical measure function of the HPC.
    /// </summary>
    public enum MeasureItem
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch
    }
}
