using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Mathematics;
using Selbera.ACal.Dto.Reports.Records;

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
