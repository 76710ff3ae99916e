/*
 * Three boolean queries: running, continuing to run, and device sharing mode enabled.
 */
namespace Cal2.Wpf.Modules.TestProgramBase
{
    public interface ILockSharingDeviceViewModel
    {
        bool IsRunning();
        bool IsContinueRunning();
        bool IsEnabledDeviceSharingMode();
    }
}
