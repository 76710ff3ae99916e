/*
 * Names the uncertainty display choices, from hidden upward; -1 means unknown.
 */
namespace Selbera.Comm.Data.FlukePPC4
{
    [System.Serializable()]
    public enum UncertaintyDisplayType
    {
        UnKnown = -1,
        UnDisplay = 0,
        MeasuredUncertainty = 1,
        DeliveredUncertainty = 2
    }
}
