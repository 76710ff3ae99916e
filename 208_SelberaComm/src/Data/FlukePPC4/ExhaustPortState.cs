/*
 * Names the exhaust port states, with -1 marking an unknown state.
 */
namespace Selbera.Comm.Data.FlukePPC4
{

    [System.Serializable()]
    public enum ExhaustPortState
    {
        UnKnown = -1,
        Atmosphere = 0,
        Vacuum = 1
    }
}
