using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A resistance thermometer type, or a resistance range.
    /// </summary>
    public enum RTDSensorType
    {
        /// <summary>
        /// Null.
        /// </summary>
        Null,
        /// <summary>
        /// R400.
        /// </summary>
        R400,
        /// <summary>
        /// R4000.
        /// </summary>
        R4000,
        /// <summary>
        /// Res3.
        /// </summary>
        Res3
    }
}
