using Selbera.ACal.Dto.Instruments.Pressures.Data.Enum;

namespace Selbera.ACal.Dto.Profiles
{
    /// <summary>
    /// One switch point of a process switch profile: where it trips, which way, the contact state
    /// and the dead band limits.
    /// </summary>
    public class ProcessSwitchSetPointInfoBase
    {
        public double SwitchPoint { get; set; }

        public PressureSwitchSetPointControlType ControlType { get; set; }

        public SwitchSettingState SwitchState { get; set; }

        public double DeadBandMin { get; set; }

        public double DeadBandMax { get; set; }
    }
}
