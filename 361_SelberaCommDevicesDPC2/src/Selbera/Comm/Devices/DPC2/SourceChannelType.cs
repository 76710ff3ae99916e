using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// A source (output) function of the calibrator.
    /// </summary>
    public enum SourceChannelType
    {
        /// <summary>
        /// Milli ampere.
        /// </summary>
        MilliAmpere,
        /// <summary>
        /// Milli volt.
        /// </summary>
        MilliVolt,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage,
        /// <summary>
        /// High voltage.
        /// </summary>
        HighVoltage,
        /// <summary>
        /// Voltage24.
        /// </summary>
        Voltage24,
        /// <summary>
        /// Frequency.
        /// </summary>
        Frequency,
        /// <summary>
        /// Pulse.
        /// </summary>
        Pulse,
        /// <summary>
        /// Rtd simulate.
        /// </summary>
        RTDSimulate,
        /// <summary>
        /// Ouput tc.
        /// </summary>
        OuputTC,
        /// <summary>
        /// Pm1.
        /// </summary>
        Pm1,
        /// <summary>
        /// Pm2.
        /// </summary>
        Pm2,
        /// <summary>
        /// Pm3.
        /// </summary>
        Pm3,
        /// <summary>
        /// Low pressure module.
        /// </summary>
        LOW_PRESSURE_MODULE,
        /// <summary>
        /// General pressure module.
        /// </summary>
        GENERAL_PRESSURE_MODULE,
        /// <summary>
        /// High pressure module.
        /// </summary>
        HIGH_PRESSURE_MODULE
    }
}
