using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A temperature instrument.
    /// </summary>
    public class TempInstrument : Instrument
    {
        /// <summary>
        /// Gets or sets the cold compensate val.
        /// </summary>
        public float coldCompensateVal { get; set; }

        /// <summary>
        /// Gets or sets the cold compensate type.
        /// </summary>
        public int coldCompensateType { get; set; }

        /// <summary>
        /// Gets or sets the sensor.
        /// </summary>
        public string Sensor { get; set; }

        /// <summary>
        /// Gets or sets the wires.
        /// </summary>
        public uint Wires { get; set; }
    }
}
