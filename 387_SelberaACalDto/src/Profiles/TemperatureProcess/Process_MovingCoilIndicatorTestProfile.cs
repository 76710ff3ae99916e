using Selbera.ACal.Dto.Attributes;
using System.Collections.Generic;

namespace Selbera.ACal.Dto.Profiles.TemperatureProcess
{
    /// <summary>
    /// Profile of a moving coil indicator: the optional switch point check.
    /// </summary>
    [InstrumentTestProfileTypeLocator(InstrumentTestProfileType.Process_MovingCoilIndicator)]
    public class Process_MovingCoilIndicatorTestProfile : TemperatureProcessInstrumentTestProfile
    {
        public Process_MovingCoilIndicatorTestProfile()
        {
            ProfileType = InstrumentTestProfileType.Process_MovingCoilIndicator;
        }

        public bool IsCheckSwitchValue { get; set; }

        public int SwitchCycles { get; set; }

        /// <summary>
        /// The switch points checked when IsCheckSwitchValue is on, in the unit of Range.
        /// </summary>
        public List<double> SwitchPoints { get; set; }
    }
}
