/*
 * Lists temperature transmitter protocol variants in a byte, numbered 1–4, with None = 0 as the
 * default.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TemperatureTransmitterType : byte
    {
        None = 0,

        General = 1,

        HART = 2,

        PROFIBUS = 3,

        FF = 4,
    }
}
