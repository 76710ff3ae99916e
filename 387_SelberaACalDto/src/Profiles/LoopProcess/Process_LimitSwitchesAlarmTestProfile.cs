using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.LoopProcess
{
    /// <summary>
    /// Profile of a limit switch or alarm; its set points are switch points, not bare values.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_LimitSwitchesAlarm)]
    public class Process_LimitSwitchesAlarmTestProfile : LoopProcessInstrumentTestProfile
    {
        public Process_LimitSwitchesAlarmTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_LimitSwitchesAlarm;
        }

        /// <summary>
        /// The switch points, in place of the bare set points of the base profile.
        /// </summary>
        public new List<ProcessSwitchSetPointInfoBase> SetPoints { get; set; }
    }
}
