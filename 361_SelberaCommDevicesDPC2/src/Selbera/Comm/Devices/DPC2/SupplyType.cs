using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The supply of a loop.
    /// </summary>
    public enum SupplyType
    {
        /// <summary>
        /// None.
        /// </summary>
        None,
        /// <summary>
        /// Null type.
        /// </summary>
        NullType,
        /// <summary>
        /// Disable.
        /// </summary>
        Disable,
        /// <summary>
        /// M a.
        /// </summary>
        mA,
        /// <summary>
        /// Current mili amp.
        /// </summary>
        CurrentMiliAmp,
        /// <summary>
        /// V.
        /// </summary>
        V,
        /// <summary>
        /// Volts.
        /// </summary>
        Volts,
        /// <summary>
        /// Voltage volt.
        /// </summary>
        VoltageVolt,
        /// <summary>
        /// Two with power suppluy.
        /// </summary>
        TwoWithPowerSuppluy,
        /// <summary>
        /// Two without power supply.
        /// </summary>
        TwoWithoutPowerSupply,
        /// <summary>
        /// Three.
        /// </summary>
        Three,
        /// <summary>
        /// Four.
        /// </summary>
        Four,
        /// <summary>
        /// Id.
        /// </summary>
        ID,
        /// <summary>
        /// Current.
        /// </summary>
        Current,
        /// <summary>
        /// Off.
        /// </summary>
        OFF,
        /// <summary>
        /// Type milliamperes.
        /// </summary>
        TYPE_MILLIAMPERES,
        /// <summary>
        /// Type none.
        /// </summary>
        TYPE_NONE,
        /// <summary>
        /// Type voltage.
        /// </summary>
        TYPE_VOLTAGE,
        /// <summary>
        /// Volt.
        /// </summary>
        Volt,
        /// <summary>
        /// Voltage.
        /// </summary>
        Voltage
    }
}
