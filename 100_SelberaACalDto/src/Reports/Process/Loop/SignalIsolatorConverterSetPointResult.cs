/*
 * Binds the generic loop set-point result to signal isolator and converter cycle rows.
 */
namespace Selbera.ACal.Dto.Reports.Process.Loop
{
    public class SignalIsolatorConverterSetPointResult : LoopSetPointResult<SignalIsolatorConverterSingleCycleSetPointData>
    {
    }
}
