/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace Cal2.XDeviceEngine.Core
{
    public delegate void RunErrorHandler();
}
