/*
 * Lists pressure-filled thermometer kinds, stored in a byte, with None = 0 as the unset default.
 */
using Selbera.ACal.Dto.Interfaces;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum PressureFilledThermometerType : byte
    {
        None = 0,

        Vapor = 1,

        Gas = 2,

        FullCompensation = 3
    }
}
