/*
 * Describes a transmitter record with both input and output ranges and, unlike the flow gauges, no
 * transfer function.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;
using Selbera.ACal.Dto.Instruments.LoopProcess;
namespace Selbera.ACal.Dto.Instruments.LoopProcess
{
    /// <summary>
    /// 变送器(bs)
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_SensorsTransmitter)]
    public class Process_SensorsTransmitter : LoopProcessGaugeBase
    {
        public PhysicalQuantityRange InputRange { get; set; }
        public PhysicalQuantityRange OutputRange { get; set; }

        public Process_SensorsTransmitter()
        {
            // Uses the same value as the locator attribute, so lookup and construction agree.
            InstrumentType = InstrumentType.Process_SensorsTransmitter;
        }
    }
}
