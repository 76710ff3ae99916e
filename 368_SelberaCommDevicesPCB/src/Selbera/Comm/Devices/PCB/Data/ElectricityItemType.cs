using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The kind of signal a channel measures; sent by name.
    /// </summary>
    public enum ElectricityItemType
    {
        /// <summary>
        /// Dc.
        /// </summary>
        DC,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Hart.
        /// </summary>
        HART
    }
}
