/*
 * Binds the generic loop set-point result to sensor and transmitter cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class SensorsTransmitterSetPointResult : LoopSetPointResult<SensorsTransmitterSingleCycleSetPointData>
    {
    }
}
