/*
 * Defines speed modes where Unknow is -999, so default(ControlSpeedType) is Percent, not Unknow.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum ControlSpeedType
    {
        Unknow = -999,
        Percent = 0,
        Rate = 1
    }
}
