/*
 * Defines program functions numbered explicitly as BadPixel 0, Touch 1 and Speaker 2, whatever
 * their declaration order.
 */
namespace Selbera.Comm.Devices.TCF.Data
{
    using System.Runtime.CompilerServices;

    public enum ProgramFunction
    {
        BadPixel = 0,
        Speaker = 2,
        Touch = 1
    }
}
