using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// An electrical source function of the APC2.
    /// </summary>
    public enum ElectricSourceFunction
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Empty.
        /// </summary>
        Empty,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Milli ampere.
        /// </summary>
        MilliAmpere,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Voltage24.
        /// </summary>
        Voltage24,
        /// <summary>
        /// Range24 voltage.
        /// </summary>
        Range24Voltage,
        /// <summary>
        /// Dc24.
        /// </summary>
        DC24
    }
}
