using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// What the APC sources or supplies.
    /// </summary>
    public enum SourceItem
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
        /// The external pressure module.
        /// </summary>
        EPM
    }
}
