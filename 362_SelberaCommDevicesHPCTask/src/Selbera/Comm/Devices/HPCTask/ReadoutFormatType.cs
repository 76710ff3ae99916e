using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// How a reading is taken.
    /// </summary>
    public enum ReadoutFormatType
    {
        /// <summary>
        /// Real time type.
        /// </summary>
        RealTimeType,
        /// <summary>
        /// Hand move type.
        /// </summary>
        HandMoveType
    }
}
