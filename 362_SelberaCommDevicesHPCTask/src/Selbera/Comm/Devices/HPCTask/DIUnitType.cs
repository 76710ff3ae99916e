using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of a unit.
    /// </summary>
    public enum DIUnitType
    {
        /// <summary>
        /// No n.
        /// </summary>
        NoN,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Electric curnet.
        /// </summary>
        ElectricCurnet,
        /// <summary>
        /// Electirc voltgae.
        /// </summary>
        ElectircVoltgae
    }
}
