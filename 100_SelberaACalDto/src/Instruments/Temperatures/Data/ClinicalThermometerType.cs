/*
 * Lists clinical thermometer groups, stored in a byte, with None as the default.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum ClinicalThermometerType : byte
    {
        None = 0,

        Adult = 1,

        Infant = 2,

        Veterinary = 3
    }
}
