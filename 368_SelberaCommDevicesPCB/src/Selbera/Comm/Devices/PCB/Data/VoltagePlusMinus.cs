using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The sign of a supply voltage.
    /// </summary>
    public enum VoltagePlusMinus
    {
        /// <summary>
        /// Positive.
        /// </summary>
        Positive,
        /// <summary>
        /// Negative.
        /// </summary>
        Negative
    }
}
