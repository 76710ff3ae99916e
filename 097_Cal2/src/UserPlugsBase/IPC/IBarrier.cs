/*
 * Contract with one parameterless Barrier method; implementers decide how it blocks.
 */
namespace UserPlugsBase.IPC
{
    public interface IBarrier
    {
        void Barrier();
    }
}
