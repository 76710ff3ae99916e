using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// Whether the battery of the APC is being charged, as "OCHARGSTAT" reads it.
    /// </summary>
    public enum BatteryChartingState
    {
        /// <summary>
        /// The charger is connected ("0").
        /// </summary>
        OnLine,
        /// <summary>
        /// The charger is not connected ("1").
        /// </summary>
        OffLine
    }
}
