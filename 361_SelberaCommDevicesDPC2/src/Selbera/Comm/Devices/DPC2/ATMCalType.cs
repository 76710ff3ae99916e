using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A user calibration of the barometer.
    /// </summary>
    public enum ATMCalType
    {
        /// <summary>
        /// Single point.
        /// </summary>
        SinglePoint,
        /// <summary>
        /// Multipoint.
        /// </summary>
        Multipoint,
        /// <summary>
        /// Multi2pt.
        /// </summary>
        Multi2pt,
        /// <summary>
        /// Sp10pt.
        /// </summary>
        SP10pt
    }
}
