using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.TAU
{
    /// <summary>
    /// The kind of a standard thermocouple's data.
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// Alu.
        /// </summary>
        Alu,
        /// <summary>
        /// Aluminum.
        /// </summary>
        Aluminum,
        /// <summary>
        /// Antimony.
        /// </summary>
        Antimony,
        /// <summary>
        /// R type.
        /// </summary>
        RType,
        /// <summary>
        /// S.
        /// </summary>
        S,
        /// <summary>
        /// S type.
        /// </summary>
        SType,
        /// <summary>
        /// Uncertain.
        /// </summary>
        Uncertain,
        /// <summary>
        /// Unknow.
        /// </summary>
        Unknow
    }
}
