using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The wiring of a resistance thermometer.
    /// </summary>
    public enum Wires
    {
        /// <summary>
        /// Wire2.
        /// </summary>
        Wire2,
        /// <summary>
        /// Wire3.
        /// </summary>
        Wire3,
        /// <summary>
        /// Wire4.
        /// </summary>
        Wire4,
        /// <summary>
        /// Two.
        /// </summary>
        Two,
        /// <summary>
        /// Three.
        /// </summary>
        Three,
        /// <summary>
        /// Four.
        /// </summary>
        Four
    }
}
