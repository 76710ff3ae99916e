/*
 * Lists closed, open, the two transitions between them, and Unknown.
 */
namespace Selbera.Comm.Devices.AIR.Data
{
    public enum CarmerState
    {
        Closed,
        Closing,
        Opened,
        Opening,
        Unknown,
    }
}
