/*
 * Binds the generic flow set-point result to instantaneous flowmeter cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class InstantaneousFlowmeterSetPointResult : FlowSetPointResult<InstantaneousFlowmeterSingleCycleSetPointData>
    {}
}
