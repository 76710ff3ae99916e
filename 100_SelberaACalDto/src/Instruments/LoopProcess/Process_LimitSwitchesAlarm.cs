/*
 * Describes a limit-switch alarm record, which adds only an input range to the accuracy and
 * resolution of the loop-gauge base.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.LoopProcess;

namespace Selbera.ACal.Dto.Instruments.LoopProcess
{
    /// <summary>
    /// 限位开关报警器(kr)
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_LimitSwitchesAlarm)]
    public class Process_LimitSwitchesAlarm : LoopProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }

        public Process_LimitSwitchesAlarm()
        {
            // Matches the locator attribute, so objects from Instrument.Create and hand-built ones
            // report the same type.
            InstrumentType = InstrumentType.Process_LimitSwitchesAlarm;
        }
    }
}
