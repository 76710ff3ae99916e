using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A pressure instrument.
    /// </summary>
    public class PressureInstrument : Instrument
    {
        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public double Resolution { get; set; }

        /// <summary>
        /// Gets or sets the pressure type.
        /// </summary>
        public uint pressureType { get; set; }
    }
}
