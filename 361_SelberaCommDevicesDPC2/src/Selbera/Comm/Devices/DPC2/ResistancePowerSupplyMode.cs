using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The loop supply of a HART resistor.
    /// </summary>
    public enum ResistancePowerSupplyMode
    {
        /// <summary>
        /// Off.
        /// </summary>
        Off,
        /// <summary>
        /// Power4m a.
        /// </summary>
        Power4mA,
        /// <summary>
        /// Close.
        /// </summary>
        Close
    }
}
