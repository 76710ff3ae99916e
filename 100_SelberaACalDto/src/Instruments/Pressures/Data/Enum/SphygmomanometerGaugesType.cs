/*
 * Lists sphygmomanometer variants, with None = 0 as the default for an unset field.
 */
using System;
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data.Enum
{
    public enum SphygmomanometerGaugesType
    {
        None = 0,

        BloodPressureMeter = 1,

        BloodPressureGauge = 2,
    }
}
