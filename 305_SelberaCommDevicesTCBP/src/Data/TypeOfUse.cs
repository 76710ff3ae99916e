/*
 * Names the types of use; none is zero, so it is the default value.
 */
namespace Selbera.Comm.Devices.TCB_P.Data
{
    public enum TypeOfUse
    {
        none = 0,
        Manufactor = 1,
        User = 2,
    }
}
