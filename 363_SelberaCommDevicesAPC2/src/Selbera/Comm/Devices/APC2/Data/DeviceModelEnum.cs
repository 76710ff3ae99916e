using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A model of the APC2.
    /// </summary>
    public enum DeviceModelEnum
    {
        /// <summary>
        /// Apc2 p.
        /// </summary>
        APC2P,
        /// <summary>
        /// Apc2 m.
        /// </summary>
        APC2M,
        /// <summary>
        /// Apc2 a.
        /// </summary>
        APC2A
    }
}
