/*
 * Lists dial and digital indicator and controller variants, numbered 1–6 in a byte. None = 0 means
 * no variant was chosen.
 */
using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.References.Properties;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TemperatureIndicationControllerType : byte
    {
        None = 0,

        DialIndicator = 1,

        DialIndicatorController = 2,

        DialController = 3,

        DigitalIndicator = 4,

        DigitalIndicatorController = 5,

        DigitalController = 6
    }
}
