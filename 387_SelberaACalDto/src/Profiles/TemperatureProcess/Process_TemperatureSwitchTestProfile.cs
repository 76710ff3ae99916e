using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a process temperature switch; its set points are switch points, not bare values.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TemperatureSwitch)]
    public class Process_TemperatureSwitchTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_TemperatureSwitchTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_TemperatureSwitch;
        }

        /// <summary>
        /// The switch points, in place of the bare set points of the base profile.
        /// </summary>
        public new List<ProcessSwitchSetPointInfoBase> SetPoints { get; set; }
    }
}
