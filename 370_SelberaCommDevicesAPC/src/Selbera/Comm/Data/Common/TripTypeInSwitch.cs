using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// The trip direction of a pressure switch as the import screen labels it (low 0, high 1).
    /// </summary>
    public enum TripTypeInSwitch
    {
        /// <summary>
        /// Low.
        /// </summary>
        Low = 0,
        /// <summary>
        /// High.
        /// </summary>
        High = 1
    }
}
