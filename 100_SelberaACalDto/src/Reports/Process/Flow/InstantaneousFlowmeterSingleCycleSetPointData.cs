/*
 * Gives instantaneous flowmeter cycles their own type with no added fields.
 */
namespace Selbera.ACal.Dto.Reports.Process.Flow
{
    public class InstantaneousFlowmeterSingleCycleSetPointData : FlowSingleCycleSetPointData
    { }
}
