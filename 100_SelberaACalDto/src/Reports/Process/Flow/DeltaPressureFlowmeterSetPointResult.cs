/*
 * Binds the generic flow set-point result to delta-pressure flowmeter cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class DeltaPressureFlowmeterSetPointResult : FlowSetPointResult<DeltaPressureFlowmeterSingleCycleSetPointData>
    {
    }
}
