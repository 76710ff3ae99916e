using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// The pressure control mode of the APC2.
    /// </summary>
    public enum DevicePressureControlMode
    {
        /// <summary>
        /// Measure.
        /// </summary>
        Measure,
        /// <summary>
        /// Control.
        /// </summary>
        Control,
        /// <summary>
        /// Vent.
        /// </summary>
        Vent,
        /// <summary>
        /// Measure and vent.
        /// </summary>
        MeasureAndVent
    }
}
