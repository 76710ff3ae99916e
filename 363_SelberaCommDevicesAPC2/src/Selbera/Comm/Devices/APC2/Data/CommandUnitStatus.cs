using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// Whether a command sends a unit as a value or as its display text.
    /// </summary>
    public enum CommandUnitStatus
    {
        /// <summary>
        /// Value.
        /// </summary>
        Value,
        /// <summary>
        /// Display.
        /// </summary>
        Display
    }
}
