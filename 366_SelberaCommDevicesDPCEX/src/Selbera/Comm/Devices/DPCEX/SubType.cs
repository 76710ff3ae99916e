using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// The sub type of a transmitter.
    /// </summary>
    public enum SubType
    {
        /// <summary>
        /// Hart 4 20 m a.
        /// </summary>
        HART_4_20_mA
    }
}
