using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The direction in which a switch contact was reached.
    /// </summary>
    public enum ContactDirection
    {
        /// <summary>
        /// Up.
        /// </summary>
        Up,
        /// <summary>
        /// Down.
        /// </summary>
        Down
    }
}
