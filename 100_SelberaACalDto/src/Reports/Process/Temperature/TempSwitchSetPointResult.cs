/*
 * Binds the switch set point result to TempSwitchSingleCycleSetPointData cycles and adds no
 * members.
 */
using Selbera.ACal.Dto.Base.Rounds;

namespace Selbera.ACal.Dto.Reports.Process.Temperature
{
    public class TempSwitchSetPointResult : ProcessSwitchSetPointResult<TempSwitchSingleCycleSetPointData>
    {
        
    }
}
