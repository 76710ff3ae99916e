using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A pressure module of the DPC-EX.
    /// </summary>
    public enum PressureModelType
    {
        /// <summary>
        /// Eng.
        /// </summary>
        ENG,
        /// <summary>
        /// Atm.
        /// </summary>
        ATM
    }
}
