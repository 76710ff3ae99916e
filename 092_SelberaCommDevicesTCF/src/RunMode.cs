/*
 * Defines run modes numbered explicitly 0 to 3, with Main as the zero default.
 */
namespace Selbera.Comm.Devices.TCF
{
    using System.Runtime.CompilerServices;

    public enum RunMode
    {
        Main = 0,
        AddCal = 1,
        AddCol = 2,
        AddOther = 3
    }
}
