using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The maker a device is built for.
    /// </summary>
    public enum CompanyType
    {
        /// <summary>
        /// Torverio apc.
        /// </summary>
        TorverioAPC
    }
}
