using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Mathematics;
using Selbera.ACal.Dto.Reports.Records;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum ThermistorThermometerType : byte
    {
        None = 0,

        PTC = 1,

        NTC = 2
    }
}
