using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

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
            this.pressure = pressure;
            this.pressureType = pressureType;
        }

        /// <summary>
        /// Gets or sets the pressure.
        /// </summary>
        public Pressure pressure { get; set; }

        /// <summary>
        /// Gets or sets the pressure type.
        /// </summary>
        public PressureType pressureType { get; set; }
    }
}
