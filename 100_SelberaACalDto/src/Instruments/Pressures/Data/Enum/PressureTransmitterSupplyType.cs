/*
 * Lists transmitter wiring and supply options. None = 0 is the default, and the other members are
 * numbered 1–4.
 */
using System;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data.Enum
{
    public enum PressureTransmitterSupplyType
    {
        None = 0,

        TwoWithoutPowerSupply = 1,

        TwoWithPowerSuppluy = 2,

        Three = 3,

        Four = 4
    }
}
