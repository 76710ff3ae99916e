using Selbera.ACal.Dto.Interfaces;
using Selbera.ACal.Dto.Mathematics;
using Selbera.ACal.Dto.Reports.Records;

namespace Selbera.ACal.Dto.Instruments.Temperatures.Data
{
    public enum TeletransmissionSignalType : byte
    {
        Unknown = 0,

        Thermometer = 1,

        RTD = 2,
        
        Transmitter = 3,
        
        Multiplexed = 4
    }
}
