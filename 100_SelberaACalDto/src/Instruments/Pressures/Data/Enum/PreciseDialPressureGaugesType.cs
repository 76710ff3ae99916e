/*
 * Lists precise dial gauge variants as int values, with None = 0 as the unset default.
 */
using System;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data.Enum
{
    public enum PreciseDialPressureGaugesType
    {
        None = 0,

        General = 1,

        Grid300 = 2,
    }
}
