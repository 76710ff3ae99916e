using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The state of the liquid pressure control.
    /// </summary>
    public enum LiquidControlStatus
    {
        /// <summary>
        /// Isolation is open.
        /// </summary>
        IsolationIsOpen,
        /// <summary>
        /// Piston speed.
        /// </summary>
        PistonSpeed,
        /// <summary>
        /// Pump status.
        /// </summary>
        PumpStatus,
        /// <summary>
        /// V hin status.
        /// </summary>
        VHinStatus,
        /// <summary>
        /// V hout status.
        /// </summary>
        VHoutStatus,
        /// <summary>
        /// V lin status.
        /// </summary>
        VLinStatus,
        /// <summary>
        /// V lout status.
        /// </summary>
        VLoutStatus
    }
}
