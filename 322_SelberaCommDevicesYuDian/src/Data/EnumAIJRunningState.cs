/*
 * Numbers the controller's run modes: Running 0, Stop 1, Manual 2.
 */
namespace Selbera.Comm.Devices.YuDian.Data
{
    public enum EnumAIJRunningState
    {
        Running = 0,
        Stop = 1,
        Manual = 2
    }
}
