using System;
using System.Collections.Generic;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// A channel of the calibrator.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Ma.
        /// </summary>
        MA,
        /// <summary>
        /// V.
        /// </summary>
        V,
        /// <summary>
        /// U100m v.
        /// </summary>
        U100mV,
        /// <summary>
        /// Tc.
        /// </summary>
        TC,
        /// <summary>
        /// Rtd.
        /// </summary>
        RTD,
        /// <summary>
        /// Ohm ch1.
        /// </summary>
        OhmCh1,
        /// <summary>
        /// Ohm ch2.
        /// </summary>
        OhmCh2,
        /// <summary>
        /// Sw.
        /// </summary>
        SW,
        /// <summary>
        /// Pulse.
        /// </summary>
        Pulse,
        /// <summary>
        /// Hart operation.
        /// </summary>
        HartOperation
    }
}
