using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How the points of a process test are run.
    /// </summary>
    public enum DIStroke
    {
        /// <summary>
        /// Single.
        /// </summary>
        Single,
        /// <summary>
        /// Once.
        /// </summary>
        once,
        /// <summary>
        /// Up.
        /// </summary>
        Up,
        /// <summary>
        /// One way.
        /// </summary>
        OneWay,
        /// <summary>
        /// One stroke.
        /// </summary>
        OneStroke,
        /// <summary>
        /// Forward.
        /// </summary>
        Forward,
        /// <summary>
        /// Double.
        /// </summary>
        Double,
        /// <summary>
        /// Two stroke.
        /// </summary>
        TwoStroke,
        /// <summary>
        /// Round trip.
        /// </summary>
        RoundTrip,
        /// <summary>
        /// Symmetric.
        /// </summary>
        Symmetric,
        /// <summary>
        /// Zero.
        /// </summary>
        Zero,
        /// <summary>
        /// Ascending.
        /// </summary>
        Ascending,
        /// <summary>
        /// Down up.
        /// </summary>
        DownUp,
        /// <summary>
        /// Dual.
        /// </summary>
        Dual,
        /// <summary>
        /// Tspd.
        /// </summary>
        TSPD,
        /// <summary>
        /// Type double.
        /// </summary>
        TYPE_DOUBLE,
        /// <summary>
        /// Type single.
        /// </summary>
        TYPE_SINGLE,
        /// <summary>
        /// Up down.
        /// </summary>
        UpDown,
        /// <summary>
        /// One.
        /// </summary>
        One,
        /// <summary>
        /// Two.
        /// </summary>
        Two
    }
}
