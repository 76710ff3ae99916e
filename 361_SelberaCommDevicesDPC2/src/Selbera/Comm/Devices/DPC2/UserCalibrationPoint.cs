using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A point of the user calibration of the barometer.
    /// </summary>
    public class UserCalibrationPoint
    {
        /// <summary>
        /// Gets or sets the actual pressure.
        /// </summary>
        public Pressure ActualPressure { get; set; }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the reference pressure.
        /// </summary>
        public Pressure ReferencePressure { get; set; }
    }
}
