using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// How the reading of a dial gauge is given.
    /// </summary>
    public enum ReadoutFormatType
    {
        /// <summary>
        /// Normarl.
        /// </summary>
        Normarl,
        /// <summary>
        /// Standard format.
        /// </summary>
        StandardFormat,
        /// <summary>
        /// Period.
        /// </summary>
        Period,
        /// <summary>
        /// Actual.
        /// </summary>
        Actual,
        /// <summary>
        /// Auto divider.
        /// </summary>
        AutoDivider,
        /// <summary>
        /// Point pressure.
        /// </summary>
        PointPressure,
        /// <summary>
        /// Pressure.
        /// </summary>
        Pressure,
        /// <summary>
        /// Normal.
        /// </summary>
        Normal
    }
}
