using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// A pressure reading with its pressure type.
    /// </summary>
    public class RoundedPressure
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RoundedPressure"/> class.
        /// </summary>
        public RoundedPressure(Pressure pressure, PressureType pressureType)
        {
            Pressure = pressure;
            PressureType = pressureType;
        }

        /// <summary>
        /// Gets or sets the pressure.
        /// </summary>
        public Pressure Pressure { get; set; }

        /// <summary>
        /// Gets or sets the pressure type.
        /// </summary>
        public PressureType PressureType { get; set; }
    }
}
