/*
 * Describes a flow-volume totalizer record; unlike its flow-gauge siblings it declares no ranges
 * or transfer function, so it holds only the inherited accuracy, resolution and common instrument
 * fields.
 */
using Selbera.ACal.Dto.Instruments;
using Selbera.ACal.Dto.Attributes;
using Selbera.ACal.Dto.Data;


namespace Selbera.ACal.Dto.Instruments.FlowProcess
{
    /// <summary>
    /// 累积流量计
    /// </summary>
    [InstrumentTypeLocator(InstrumentType.Process_FlowVolumeTotalizer)]
    public class Process_FlowVolumeTotalizer : FlowProcessGaugeBase
    {
        public Process_FlowVolumeTotalizer()
        {
            InstrumentType = InstrumentType.Process_FlowVolumeTotalizer;
        }
    }
}
