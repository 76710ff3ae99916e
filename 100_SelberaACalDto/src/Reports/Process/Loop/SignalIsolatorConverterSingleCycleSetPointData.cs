/*
 * A distinct type adding no members; all of its fields are inherited from
 * LoopSingleCycleSetPointData.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class SignalIsolatorConverterSingleCycleSetPointData : LoopSingleCycleSetPointData
    {
    }
}
