using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain;

namespace Selbera.Comm.Devices.APC2.Data
{
    /// <summary>
    /// An electrical measure function of the APC2.
    /// </summary>
    public enum ElectricMeasureFunction
    {
        /// <summary>
        /// Milli ampere.
        /// </summary>
        MilliAmpere,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// Range24 voltage.
        /// </summary>
        Range24Voltage,
        /// <summary>
        /// Switch.
        /// </summary>
        Switch,
        /// <summary>
        /// Sw.
        /// </summary>
        SW,
        /// <summary>
        /// Switch test.
        /// </summary>
        SwitchTest,
        /// <summary>
        /// Hart.
        /// </summary>
        HART,
        /// <summary>
        /// Hart millivoltage.
        /// </summary>
        HartMillivoltage,
        /// <summary>
        /// Pa.
        /// </summary>
        PA,
        /// <summary>
        /// Pa protocal.
        /// </summary>
        PAProtocal,
        /// <summary>
        /// E ext.
        /// </summary>
        E_EXT,
        /// <summary>
        /// E ext01.
        /// </summary>
        E_EXT01,
        /// <summary>
        /// E ext10.
        /// </summary>
        E_EXT10
    }
}
