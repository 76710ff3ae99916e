/*
 * Binds the generic flow set-point result to tachometer and vortex meter cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class TachometersVortexMeterSetPointResult : FlowSetPointResult<TachometersVortexMeterSingleCycleSetPointData>
    {
    }
}
