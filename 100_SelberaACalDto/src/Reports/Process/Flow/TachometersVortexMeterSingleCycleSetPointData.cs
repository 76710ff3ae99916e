/*
 * Gives tachometer and vortex meter cycles their own type with no added fields.
 */
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class TachometersVortexMeterSingleCycleSetPointData : FlowSingleCycleSetPointData
    { }
}
