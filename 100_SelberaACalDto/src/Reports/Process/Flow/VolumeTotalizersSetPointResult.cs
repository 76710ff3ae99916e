/*
 * Binds the generic flow set-point result to volume-totalizer cycle rows.
 */
using Selbera.ACal.Dto.Reports.Process.Flow;
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class VolumeTotalizersSetPointResult : FlowSetPointResult<VolumeTotalizersSingleCycleSetPointData>
    {
    }
}
