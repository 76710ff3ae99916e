/*
 * Data-only test profile for a process temperature transmitter; its display-check flags,
 * temperature digits and cold-junction settings are plain settable properties that keep their
 * default values until set.
 */
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a process temperature transmitter: display value check, temperature digits and
    /// cold junction.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TemperatureTransmitter)]
    public class Process_TemperatureTransmitterTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_TemperatureTransmitterTestProfile()
        {
            // Fixed in the constructor so the profile type matches the locator attribute's value.
            ProfileType = InstrumentTestProfileType.Process_TemperatureTransmitter;
        }

        public bool IsCheckDisplayValue { get; set; }

        public bool IsShowCheckDisplayValue { get; set; }

        public int TemperatureDigit { get; set; }

        public DPCCJCMode CJCModeType { get; set; }

        public float CJCValue { get; set; }
    }
}
