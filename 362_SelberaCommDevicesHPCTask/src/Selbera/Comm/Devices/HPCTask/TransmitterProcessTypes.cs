using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The HART value a transmitter test reads.
    /// </summary>
    public enum TransmitterProcessTypes
    {
        /// <summary>
        /// Pv.
        /// </summary>
        PV,
        /// <summary>
        /// Primary value.
        /// </summary>
        PrimaryValue,
        /// <summary>
        /// Ao.
        /// </summary>
        AO,
        /// <summary>
        /// Analog output.
        /// </summary>
        AnalogOutput,
        /// <summary>
        /// Percent.
        /// </summary>
        Percent,
        /// <summary>
        /// Percent.
        /// </summary>
        PERCENT,
        /// <summary>
        /// Percent of range.
        /// </summary>
        PercentOfRange,
        /// <summary>
        /// Loop.
        /// </summary>
        Loop,
        /// <summary>
        /// Loop.
        /// </summary>
        LOOP
    }
}
