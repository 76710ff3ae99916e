using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A model of the DPC2.
    /// </summary>
    public enum DeviceModel
    {
        /// <summary>
        /// Dpc2.
        /// </summary>
        DPC2,
        /// <summary>
        /// Dpc2 24 v.
        /// </summary>
        DPC2_24V,
        /// <summary>
        /// Type4.
        /// </summary>
        Type4
    }
}
