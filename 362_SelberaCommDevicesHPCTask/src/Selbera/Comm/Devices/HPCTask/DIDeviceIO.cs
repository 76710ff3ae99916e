using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The input or output signal of an instrument.
    /// </summary>
    public class DIDeviceIO
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DIDeviceIO"/> class.
        /// </summary>
        public DIDeviceIO()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DIDeviceIO"/> class.
        /// </summary>
        public DIDeviceIO(IOType ioType, float lrv, float urv, int decimals, DIUnit unit, PressureType pressureType)
        {
            IOType = ioType;
            LRV = lrv;
            URV = urv;
            Decimals = decimals;
            Unit = unit;
            PressureType = pressureType;
        }

        /// <summary>
        /// Gets or sets the io type.
        /// </summary>
        public IOType IOType { get; set; }

        /// <summary>
        /// Gets or sets the lrv.
        /// </summary>
        public float LRV { get; set; }

        /// <summary>
        /// Gets or sets the urv.
        /// </summary>
        public float URV { get; set; }

        /// <summary>
        /// Gets or sets the decimals.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the resolution.
        /// </summary>
        public float Resolution { get; set; }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        public DIUnit Unit { get; set; }

        /// <summary>
        /// Gets or sets the pressure type.
        /// </summary>
        public PressureType PressureType { get; set; }
    }
}
