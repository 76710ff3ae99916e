using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The kind of a pressure.
    /// </summary>
    public enum DIPressureType
    {
        /// <summary>
        /// Gauge.
        /// </summary>
        Gauge,
        /// <summary>
        /// Gage.
        /// </summary>
        Gage,
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Differential.
        /// </summary>
        Differential,
        /// <summary>
        /// Diff.
        /// </summary>
        Diff,
        /// <summary>
        /// A.
        /// </summary>
        A,
        /// <summary>
        /// Abs.
        /// </summary>
        Abs,
        /// <summary>
        /// D.
        /// </summary>
        D,
        /// <summary>
        /// G.
        /// </summary>
        G,
        /// <summary>
        /// Dpt.
        /// </summary>
        Dpt
    }
}
