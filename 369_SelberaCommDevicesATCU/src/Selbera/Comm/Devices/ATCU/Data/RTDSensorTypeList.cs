using System;
using Selbera.Domain;

namespace Selbera.Comm.Devices.ATCU.Data
{
    /// <summary>
    /// A resistance range of a resistance thermometer channel.
    /// </summary>
    public enum RTDSensorTypeList
    {
        /// <summary>
        /// R400.
        /// </summary>
        R400,
        /// <summary>
        /// R4 k.
        /// </summary>
        R4K
    }
}
