/*
 * A distinct type with no members of its own; everything comes from LoopSingleCycleSetPointData.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class LoopIndicatorSingleCycleSetPointData : LoopSingleCycleSetPointData
    {
    }
}
