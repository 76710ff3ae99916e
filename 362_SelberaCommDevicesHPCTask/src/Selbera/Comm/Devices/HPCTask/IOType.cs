using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of a signal.
    /// </summary>
    public enum IOType
    {
        /// <summary>
        /// Empty.
        /// </summary>
        Empty,
        /// <summary>
        /// Analog.
        /// </summary>
        Analog,
        /// <summary>
        /// Electric.
        /// </summary>
        Electric,
        /// <summary>
        /// E.
        /// </summary>
        E,
        /// <summary>
        /// Pres.
        /// </summary>
        PRES
    }
}
