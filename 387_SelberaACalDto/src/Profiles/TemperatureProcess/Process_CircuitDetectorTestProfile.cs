using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a temperature circuit detector: channels and their corrections, cold junction and
    /// the round trip.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_CircuitDetector)]
    public class Process_CircuitDetectorTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_CircuitDetectorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_CircuitDetector;
        }

        public int ChannelsCount { get; set; }

        public DPCCJCMode CJCModeType { get; set; }

        public float CJCValue { get; set; }

        public List<ChannelCorrectionValue> ChannelCorrectionValues { get; set; }

        public bool IsRoundTrip { get; set; }
    }
}
