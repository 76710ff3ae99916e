using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// What the electrical input of the APC measures.
    /// </summary>
    public enum MeasureItem
    {
        /// <summary>
        /// Nothing chosen.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Current (mA).
        /// </summary>
        Current,
        /// <summary>
        /// Voltage (V).
        /// </summary>
        Voltage,
        /// <summary>
        /// A switch contact.
        /// </summary>
        Switch
    }
}
