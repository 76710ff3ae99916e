/*
 * Describes a reference thermocouple under TCInfo; it adds no fields, and its constructor
 * overrides the base Temperature_TC value with Temperature_NobleMetalSTDS.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Instruments.Temperatures.Data;


namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 热电偶基准
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperature_NobleMetalSTDS)]
    public class STDSTCInfo : TCInfo
    {
        public STDSTCInfo()
        {
            InstrumentType = InstrumentType.Temperature_NobleMetalSTDS;
        }

    }
}
