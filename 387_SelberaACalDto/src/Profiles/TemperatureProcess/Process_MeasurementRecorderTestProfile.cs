using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a recording temperature instrument: channels and their corrections, cold
    /// junction, reverse calibration and the optional switch point check.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_MeasurementRecorder)]
    public class Process_MeasurementRecorderTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_MeasurementRecorderTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_MeasurementRecorder;
        }

        public bool IsConverselyCalibration { get; set; }

        public bool IsShowConverselyCal { get; set; }

        public int ChannelsCount { get; set; }

        public DPCCJCMode CJCModeType { get; set; }

        public float CJCValue { get; set; }

        public List<ChannelCorrectionValue> ChannelCorrectionValues { get; set; }

        public bool IsCheckSwitchValue { get; set; }

        public int SwitchCycles { get; set; }

        /// <summary>
        /// The switch points checked when IsCheckSwitchValue is on, in the unit of Range.
        /// </summary>
        public List<double> SwitchPoints { get; set; }
    }
}
