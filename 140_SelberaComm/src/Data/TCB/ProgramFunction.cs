/*
 * Names which of three fixture functions a program runs; the default value is BadPixel, since it
 * takes zero.
 */
namespace Selbera.Comm.Data.TCB
{
    public enum ProgramFunction
    {
        // 坏点工装
        BadPixel,
        // 触控工装
        Touch,
        // 喇叭工装
        Speaker,
    }
}
