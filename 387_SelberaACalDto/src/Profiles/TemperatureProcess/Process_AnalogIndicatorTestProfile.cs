using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of an analog (pointer) indicator: cold junction, temperature digits and the optional
    /// switch point check.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_AnalogIndicator)]
    public class Process_AnalogIndicatorTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_AnalogIndicatorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_AnalogIndicator;
        }

        public DPCCJCMode CJCModeType { get; set; }

        public int TemperatureDigit { get; set; }

        public bool IsCheckSwitchValue { get; set; }

        public int SwitchCycles { get; set; }

        /// <summary>
        /// The switch points checked when IsCheckSwitchValue is on, in the unit of Range.
        /// </summary>
        public List<double> SwitchPoints { get; set; }
    }
}
