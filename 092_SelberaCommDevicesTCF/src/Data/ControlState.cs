/*
 * Defines five control states with explicit values 0 to 4, and Measure is the zero default.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum ControlState
    {
        Measure = 0,
        Control = 1,
        SemiAutoControl = 2,
        Manual = 3,
        Maintenace = 4
    }
}
