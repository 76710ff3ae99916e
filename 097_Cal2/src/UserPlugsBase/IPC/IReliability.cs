/*
 * Dump contract: a Dump method, an IsDumped flag and the DumpContainer.
 */
namespace UserPlugsBase.IPC
{
    public interface IReliability
    {
        bool IsDumped { get; }

        void Dump();

        DumpContainer DumpContainer { get; }
    }
}
