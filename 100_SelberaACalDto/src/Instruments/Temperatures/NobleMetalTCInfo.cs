/*
 * Describes a noble-metal thermocouple; it adds no fields, and its constructor replaces the
 * Temperature_TC value that TCInfo's constructor sets first.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;

namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 贵 重金属热电偶
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperature_NobleMetalTC)]
    public class NobleMetalTCInfo : TCInfo
    {
        public NobleMetalTCInfo()
        {
            InstrumentType = InstrumentType.Temperature_NobleMetalTC;
        }
    }
}
