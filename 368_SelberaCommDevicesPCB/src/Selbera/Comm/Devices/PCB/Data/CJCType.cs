using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The cold junction compensation of a thermocouple; sent by name.
    /// </summary>
    public enum CJCType
    {
        /// <summary>
        /// Inner.
        /// </summary>
        Inner,
        /// <summary>
        /// External.
        /// </summary>
        External
    }
}
