using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The stage of a test point.
    /// </summary>
    public enum DIPointStage
    {
        /// <summary>
        /// No.
        /// </summary>
        No,
        /// <summary>
        /// Yes.
        /// </summary>
        Yes
    }
}
