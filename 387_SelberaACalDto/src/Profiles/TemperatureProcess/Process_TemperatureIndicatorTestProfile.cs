using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a digital temperature indicator: reverse calibration and the optional switch
    /// point check.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_TemperatureIndicator)]
    public class Process_TemperatureIndicatorTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_TemperatureIndicatorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_TemperatureIndicator;
        }

        public bool IsConverselyCalibration { get; set; }

        public bool IsShowConverselyCal { get; set; }

        public bool IsCheckSwitchValue { get; set; }

        public int SwitchCycles { get; set; }

        /// <summary>
        /// The switch points checked when IsCheckSwitchValue is on, in the unit of Range.
        /// </summary>
        public List<double> SwitchPoints { get; set; }
    }
}
