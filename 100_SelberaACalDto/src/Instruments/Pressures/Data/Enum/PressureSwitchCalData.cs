/*
 * Holds pressure switch output types and set-point control modes. Both are int-backed and default
 * to None = 0.
 */
using System;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data.Enum
{
    public enum PressureSwitchGaugesType
    {
        None = 0,

        Mechanic = 1,

        NPN = 2,

        PNP = 3,
    }

    public enum PressureSwitchSetPointControlType
    {
        None = 0,

        High = 1,

        Low = 2,

        HighAndLow = 3,
    }
}
