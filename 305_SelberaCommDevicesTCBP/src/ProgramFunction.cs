/*
 * Lists three program functions; BadPixel takes implicit value zero and is the default.
 */
namespace Selbera.Comm.Devices.TCB_P
{
    public enum ProgramFunction
    {
        BadPixel,
        Touch,
        Speaker
    }
}
