using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A thermocouple type.
    /// </summary>
    public enum TCSensorTypes
    {
        /// <summary>
        /// Type a1.
        /// </summary>
        TypeA1,
        /// <summary>
        /// Type b.
        /// </summary>
        TypeB,
        /// <summary>
        /// Type c.
        /// </summary>
        TypeC,
        /// <summary>
        /// Type d.
        /// </summary>
        TypeD,
        /// <summary>
        /// Type e.
        /// </summary>
        TypeE,
        /// <summary>
        /// Type j.
        /// </summary>
        TypeJ,
        /// <summary>
        /// Type k.
        /// </summary>
        TypeK,
        /// <summary>
        /// Type l.
        /// </summary>
        TypeL,
        /// <summary>
        /// Type n.
        /// </summary>
        TypeN,
        /// <summary>
        /// Type r.
        /// </summary>
        TypeR,
        /// <summary>
        /// Type s.
        /// </summary>
        TypeS,
        /// <summary>
        /// S.
        /// </summary>
        S,
        /// <summary>
        /// Type t.
        /// </summary>
        TypeT,
        /// <summary>
        /// Type u.
        /// </summary>
        TypeU,
        /// <summary>
        /// Mineral.
        /// </summary>
        Mineral
    }
}
