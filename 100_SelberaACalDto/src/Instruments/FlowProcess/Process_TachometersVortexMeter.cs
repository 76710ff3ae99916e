/*
 * Describes a turbine or vortex flowmeter record that adds input and output ranges and a transfer
 * function to the flow-gauge accuracy and resolution.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;


namespace Selbera.ACal.Dto.Instruments.FlowProcess
{
    /// <summary>
    /// 涡轮表，涡街式流量计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_TachometersVortexMeter)]
    public class Process_TachometersVortexMeter : FlowProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }
        public PhysicalQuantityRange OutputRange { get; set; }
        public TransferFunction TransferFunction { get; set; }

        public Process_TachometersVortexMeter()
        {
            // Matches the locator attribute's value, so the object reports the type it was looked
            // up by.
            InstrumentType = InstrumentType.Process_TachometersVortexMeter;
        }
    }
}
