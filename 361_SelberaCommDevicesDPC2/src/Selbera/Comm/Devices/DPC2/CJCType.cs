using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The cold junction compensation of a thermocouple.
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// Inner.
        /// </summary>
        Inner,
        /// <summary>
        /// Internal.
        /// </summary>
        Internal,
        /// <summary>
        /// Built.
        /// </summary>
        Built,
        /// <summary>
        /// Auto.
        /// </summary>
        Auto,
        /// <summary>
        /// Auto cjc.
        /// </summary>
        AutoCJC,
        /// <summary>
        /// External.
        /// </summary>
        External,
        /// <summary>
        /// Outer.
        /// </summary>
        Outer,
        /// <summary>
        /// Fixed.
        /// </summary>
        Fixed,
        /// <summary>
        /// Fixed cjc.
        /// </summary>
        FixedCJC,
        /// <summary>
        /// No.
        /// </summary>
        No
    }
}
