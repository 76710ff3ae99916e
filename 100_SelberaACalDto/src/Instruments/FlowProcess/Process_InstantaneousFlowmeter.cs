/*
 * Describes an instantaneous flowmeter record with the same input range, output range and transfer
 * function shape as the other flow gauges, plus the inherited accuracy and resolution.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;


namespace Selbera.ACal.Dto.Instruments.FlowProcess
{
    /// <summary>
    /// 瞬时流量计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_InstantaneousFlowmeter)]
    public class Process_InstantaneousFlowmeter : FlowProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }
        public PhysicalQuantityRange OutputRange { get; set; }
        public TransferFunction TransferFunction { get; set; }

        public Process_InstantaneousFlowmeter()
        {
            // Uses the same enum value as the locator attribute, so Instrument.Create and a
            // hand-built object agree on the type.
            InstrumentType = InstrumentType.Process_InstantaneousFlowmeter;
        }
    }
}
