/*
 * Names the static and dynamic control modes, with -1 for unknown.
 */
namespace Selbera.Comm.Data.FlukePPC4
{
    [System.Serializable()]
    public enum PPC4ControlMode
    {
        UnKnown = -1,
        StatiCcontrol = 0,
        DynamicControl = 1
    }
}
