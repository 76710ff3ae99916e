/*
 * Describes a base-metal thermocouple and adds no fields to TCInfo.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Instruments;
namespace Selbera.ACal.Dto.Instruments.Temperatures
{
    /// <summary>
    /// 廉金属热电偶
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Temperature_CheapMetalTC)]
    public class CheapMetalTCInfo : TCInfo
    {
        /// <summary>
        /// Runs after TCInfo's constructor and replaces its Temperature_TC value with this class's
        /// own type.
        /// </summary>
        public CheapMetalTCInfo()
        {
            InstrumentType = InstrumentType.Temperature_CheapMetalTC;
        }
    }
}
