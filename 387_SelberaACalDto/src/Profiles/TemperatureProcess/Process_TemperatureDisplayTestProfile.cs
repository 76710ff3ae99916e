/*
 * Data-only test profile for a temperature display that holds channel count, temperature digits
 * and cold-junction settings as plain settable properties.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a graphic temperature display: channels, temperature digits and cold junction.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TemperatureDisplay)]
    public class Process_TemperatureDisplayTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_TemperatureDisplayTestProfile()
        {
            // Set here so each new instance carries the same profile type as its locator
            // attribute.
            ProfileType = InstrumentTestProfileType.Process_TemperatureDisplay;
        }

        public int ChannelsCount { get; set; }

        public int TemperatureDigit { get; set; }

        public DPCCJCMode CJCModeType { get; set; }

        public float CJCValue { get; set; }
    }
}
