using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The internal pressure module of the APC.
    /// </summary>
    public enum PressureRangeState
    {
        /// <summary>
        /// The high pressure module.
        /// </summary>
        HPM,
        /// <summary>
        /// The low pressure module.
        /// </summary>
        LPM
    }
}
