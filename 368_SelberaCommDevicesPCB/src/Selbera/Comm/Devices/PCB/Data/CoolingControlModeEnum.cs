using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// The cooling control mode; sent as its number.
    /// </summary>
    public enum CoolingControlModeEnum
    {
        /// <summary>
        /// Unkown.
        /// </summary>
        Unkown = 2
    }
}
