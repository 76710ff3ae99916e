/*
 * Describes a loop indicator record with an input range and a transfer function but no output
 * range, on top of the loop-gauge accuracy and resolution.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.LoopProcess;

namespace Selbera.ACal.Dto.Instruments.LoopProcess
{
    /// <summary>
    /// 回路指示仪(mv)
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_LoopIndicator)]
    public class Process_LoopIndicator : LoopProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }
        public TransferFunction TransferFunction { get; set; }

        public Process_LoopIndicator()
        {
            // Sets the enum value that the locator attribute names for this class.
            InstrumentType = InstrumentType.Process_LoopIndicator;
        }
    }
}
