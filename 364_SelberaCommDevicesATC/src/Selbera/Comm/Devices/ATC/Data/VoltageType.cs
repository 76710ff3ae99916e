using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.ATC.Data
{
    /// <summary>
    /// A voltage range of a channel.
    /// </summary>
    public enum VoltageType
    {
        /// <summary>
        /// Voltage50m v.
        /// </summary>
        Voltage50mV,
        /// <summary>
        /// Voltage2 v.
        /// </summary>
        Voltage2V,
        /// <summary>
        /// Voltage12 v.
        /// </summary>
        Voltage12V,
        /// <summary>
        /// Voltage20 v.
        /// </summary>
        Voltage20V,
        /// <summary>
        /// Dc150m v.
        /// </summary>
        DC150mV,
        /// <summary>
        /// Dc30 v.
        /// </summary>
        DC30V,
        /// <summary>
        /// V10.
        /// </summary>
        V10,
        /// <summary>
        /// V50.
        /// </summary>
        V50
    }
}
