/*
 * Binds the generic loop set-point result to loop-indicator cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LoopIndicatorSetPointResult : LoopSetPointResult<LoopIndicatorSingleCycleSetPointData>
    {
    }
}
