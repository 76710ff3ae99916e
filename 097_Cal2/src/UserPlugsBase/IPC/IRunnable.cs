/*
 * Lifecycle contract with Start, Stop and ForceAbort methods.
 */
namespace UserPlugsBase.IPC
{
    public interface IRunnable
    {
        void Start();

        void Stop();

        void ForceAbort();
    }
}
