/*
 * Defines theme choices with explicit values, and Unknow at 0 is the default.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum SystemThemeModel
    {
        Unknow = 0,
        Dark = 1,
        Light = 2
    }
}
