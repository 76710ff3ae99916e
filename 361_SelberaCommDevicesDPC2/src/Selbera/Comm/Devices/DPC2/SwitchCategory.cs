using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The kind of a switch.
    /// </summary>
    public enum SwitchCategory
    {
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Pressure switch.
        /// </summary>
        PressureSwitch,
        /// <summary>
        /// Temperature.
        /// </summary>
        Temperature,
        /// <summary>
        /// Flow.
        /// </summary>
        Flow,
        /// <summary>
        /// Closed.
        /// </summary>
        Closed,
        /// <summary>
        /// Normally open.
        /// </summary>
        NormallyOpen
    }
}
