using System;
using System.Collections.Generic;
using System.ComponentModel;
using Selbera.Domain;

namespace Selbera.Comm.Devices.PCB.Data
{
    /// <summary>
    /// A channel code used in diagnosis mode.
    /// </summary>
    public enum CalibrationChannelCodeEnum
    {
        /// <summary>
        /// Channel1.
        /// </summary>
        Channel1 = 1,
        /// <summary>
        /// Channel2.
        /// </summary>
        Channel2 = 2,
        /// <summary>
        /// Channel3.
        /// </summary>
        Channel3 = 3,
        /// <summary>
        /// Channel4.
        /// </summary>
        Channel4 = 4
    }
}
