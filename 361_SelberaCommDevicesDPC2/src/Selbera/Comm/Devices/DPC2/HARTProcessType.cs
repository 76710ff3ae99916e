using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The HART value a transmitter test reads.
    /// </summary>
    public enum HARTProcessType
    {
        /// <summary>
        /// Normal.
        /// </summary>
        Normal,
        /// <summary>
        /// Pv.
        /// </summary>
        PV,
        /// <summary>
        /// Ao.
        /// </summary>
        AO,
        /// <summary>
        /// Percent.
        /// </summary>
        Percent,
        /// <summary>
        /// Loop.
        /// </summary>
        Loop,
        /// <summary>
        /// Loop.
        /// </summary>
        LOOP,
        /// <summary>
        /// Pv percent cfg.
        /// </summary>
        PVPercentCFG,
        /// <summary>
        /// Rplication.
        /// </summary>
        Rplication,
        /// <summary>
        /// Set.
        /// </summary>
        Set,
        /// <summary>
        /// Ao.
        /// </summary>
        Ao,
        /// <summary>
        /// Ma.
        /// </summary>
        Ma,
        /// <summary>
        /// Pv.
        /// </summary>
        Pv
    }
}
