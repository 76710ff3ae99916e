using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A pressure module whose presence can be read.
    /// </summary>
    public enum OnLinePressureModelType
    {
        /// <summary>
        /// High.
        /// </summary>
        High,
        /// <summary>
        /// Low.
        /// </summary>
        Low,
        /// <summary>
        /// Low.
        /// </summary>
        LOW,
        /// <summary>
        /// Barometer.
        /// </summary>
        Barometer
    }
}
