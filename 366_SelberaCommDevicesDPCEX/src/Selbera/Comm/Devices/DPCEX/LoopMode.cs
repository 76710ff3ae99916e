using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// How the points of a test are run.
    /// </summary>
    public enum LoopMode
    {
        /// <summary>
        /// One way.
        /// </summary>
        OneWay,
        /// <summary>
        /// One way loop.
        /// </summary>
        OneWayLoop,
        /// <summary>
        /// Outbound.
        /// </summary>
        Outbound,
        /// <summary>
        /// Ud.
        /// </summary>
        UD,
        /// <summary>
        /// Reciprocating cycle.
        /// </summary>
        ReciprocatingCycle,
        /// <summary>
        /// Continously.
        /// </summary>
        Continously,
        /// <summary>
        /// Auto.
        /// </summary>
        Auto,
        /// <summary>
        /// 单变点.
        /// </summary>
        单变点
    }
}
