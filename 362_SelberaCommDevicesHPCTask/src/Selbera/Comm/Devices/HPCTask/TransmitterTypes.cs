using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.HPCTask
{
    /// <summary>
    /// The kind of a transmitter.
    /// </summary>
    public enum TransmitterTypes
    {
        /// <summary>
        /// Pressure transmitter.
        /// </summary>
        PressureTransmitter,
        /// <summary>
        /// Pt.
        /// </summary>
        PT,
        /// <summary>
        /// Hart.
        /// </summary>
        HART,
        /// <summary>
        /// Fieldbus1901.
        /// </summary>
        FIELDBUS1901,
        /// <summary>
        /// Profibus pa.
        /// </summary>
        PROFIBUS_PA,
        /// <summary>
        /// Two line.
        /// </summary>
        TwoLine,
        /// <summary>
        /// Three line.
        /// </summary>
        ThreeLine,
        /// <summary>
        /// P to d.
        /// </summary>
        P_to_D,
        /// <summary>
        /// Absolute.
        /// </summary>
        Absolute,
        /// <summary>
        /// Differential.
        /// </summary>
        Differential
    }
}
