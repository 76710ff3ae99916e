/*
 * Lists the fluid types, including a user choice; -1 means unknown.
 */
namespace Selbera.Comm.Data.FlukePPC4
{

    [System.Serializable()]
    public enum FluidType
    {
        UnKnown = - 1,
        N2 = 0,
        Air = 1,
        He = 2,
        User = 3
    }
}
