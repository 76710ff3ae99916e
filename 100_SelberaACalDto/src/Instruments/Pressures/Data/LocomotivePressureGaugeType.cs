/*
 * Lists locomotive pressure gauge variants, stored in a byte, defaulting to None.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data
{
    public enum LocomotivePressureGaugeType : byte
    {
        None = 0,

        Common = 1,

        DoublePipe = 2
    }
}
