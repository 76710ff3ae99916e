using System;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The wiring of a transmitter.
    /// </summary>
    public enum TransmitterWireType
    {
        /// <summary>
        /// Two wire with power.
        /// </summary>
        TwoWireWithPower,
        /// <summary>
        /// Two wire with supply.
        /// </summary>
        TwoWireWithSupply,
        /// <summary>
        /// Two with psu.
        /// </summary>
        Two_WithPsu,
        /// <summary>
        /// Type two use power.
        /// </summary>
        TYPE_TWO_USE_POWER,
        /// <summary>
        /// Two wire no power.
        /// </summary>
        TwoWireNoPower,
        /// <summary>
        /// Two wire without supply.
        /// </summary>
        TwoWireWithoutSupply,
        /// <summary>
        /// Two without psu.
        /// </summary>
        Two_WithoutPsu,
        /// <summary>
        /// Type two no power.
        /// </summary>
        TYPE_TWO_NO_POWER,
        /// <summary>
        /// Three.
        /// </summary>
        Three,
        /// <summary>
        /// Three wire.
        /// </summary>
        ThreeWire,
        /// <summary>
        /// Three wire type.
        /// </summary>
        ThreeWireType,
        /// <summary>
        /// Type three.
        /// </summary>
        TYPE_THREE,
        /// <summary>
        /// Four.
        /// </summary>
        Four,
        /// <summary>
        /// Four wire.
        /// </summary>
        FourWire,
        /// <summary>
        /// Four wire type.
        /// </summary>
        FourWireType,
        /// <summary>
        /// Type four.
        /// </summary>
        TYPE_FOUR
    }
}
