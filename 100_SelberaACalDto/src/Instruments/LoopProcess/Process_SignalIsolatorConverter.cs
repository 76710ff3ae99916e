/*
 * Describes a signal isolator or converter record that declares an output range and no input
 * range, besides the loop-gauge accuracy and resolution.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.LoopProcess;


namespace Selbera.ACal.Dto.Instruments.LoopProcess
{
    /// <summary>
    /// 信号隔离转换器(fz)
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_SignalIsolatorConverter)]
    public class Process_SignalIsolatorConverter:LoopProcessGaugeBase
    {
        public PhysicalQuantityRange OutputRange { get; set; }

        public Process_SignalIsolatorConverter()
        {
            // Matches the locator attribute's enum value.
            InstrumentType = InstrumentType.Process_SignalIsolatorConverter;
        }
    }
}
