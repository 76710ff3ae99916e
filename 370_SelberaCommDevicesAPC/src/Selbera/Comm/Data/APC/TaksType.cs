using System;
using System.Collections.Generic;
using Selbera.Comm.Common.Data.DataEnumeration;
using Selbera.Comm.Data.APC.ChildData;
using Selbera.Comm.Data.Common;
using PressureType = Selbera.Comm.Data.Common.PressureType;

namespace Selbera.Comm.Data.APC
{
    /// <summary>
    /// The kind of instrument a task of the APC tests. The codes are those of the ConST 811 task
    /// record (1 dial gauge to 5 I/P converter); several import screens name them differently.
    /// </summary>
    public enum TaksType
    {
        /// <summary>
        /// A dial pressure gauge.
        /// </summary>
        Dial = 1,
        /// <summary>
        /// A digital pressure gauge.
        /// </summary>
        Digital = 2,
        /// <summary>
        /// A pressure transmitter.
        /// </summary>
        Transmitter = 3,
        /// <summary>
        /// A pressure switch.
        /// </summary>
        Switch = 4,
        /// <summary>
        /// An I/P converter.
        /// </summary>
        IPConverter = 5,
        /// <summary>
        /// Same as <see cref="Dial"/>.
        /// </summary>
        DialPressureGauge = Dial,
        /// <summary>
        /// Same as <see cref="Dial"/>.
        /// </summary>
        PressureGauge = Dial,
        /// <summary>
        /// Same as <see cref="Digital"/>.
        /// </summary>
        DigitalPressureGauge = Digital,
        /// <summary>
        /// Same as <see cref="Transmitter"/>.
        /// </summary>
        PressureTransmitter = Transmitter,
        /// <summary>
        /// Same as <see cref="Switch"/>.
        /// </summary>
        PressureSwitch = Switch,
        /// <summary>
        /// Same as <see cref="Switch"/>.
        /// </summary>
        PressureSwitches = Switch,
        /// <summary>
        /// Same as <see cref="IPConverter"/>.
        /// </summary>
        IPConverters = IPConverter,
        /// <summary>
        /// Same as <see cref="IPConverter"/> (the P07 driver files the I/P converter type 1001100 under this name).
        /// </summary>
        DigitalIndicator = IPConverter
    }
}
