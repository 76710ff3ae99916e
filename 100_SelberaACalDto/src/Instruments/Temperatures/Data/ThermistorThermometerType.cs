/*
 * Distinguishes PTC and NTC thermistors in a byte, with None = 0 as the default.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum ThermistorThermometerType : byte
    {
        None = 0,

        PTC = 1,

        NTC = 2
    }
}
