/*
 * Describes a differential-pressure flowmeter record with input and output ranges and a transfer
 * function, on top of the accuracy and resolution from the flow-gauge base.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;


namespace Selbera.ACal.Dto.Instruments.FlowProcess
{
    /// <summary>
    /// 差压式流量计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_DeltaPressureFlowmeter)]
    public class Process_DeltaPressureFlowmeter : FlowProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }
        public PhysicalQuantityRange OutputRange { get; set; }
        public TransferFunction TransferFunction { get; set; }

        public Process_DeltaPressureFlowmeter()
        {
            // Keeps the enum on each new object equal to the value named in the class's locator
            // attribute.
            InstrumentType = InstrumentType.Process_DeltaPressureFlowmeter;
        }
    }
}
