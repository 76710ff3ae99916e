/*
 * Holds byte-backed options for electric-contact pressure gauges: contact type and adjustment
 * count. None = 0 is the default in both.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Pressures.Data
{
    public enum ElectricContactPressureGaugeType : byte
    {
        None = 0,

        DirectOperated = 1,

        OptimizedMagnetism = 2
    }

    public enum ElectricContactPressureGaugeAdjustType : byte
    {
        None = 0,

        Two = 1,

        Three = 2
    }
}
