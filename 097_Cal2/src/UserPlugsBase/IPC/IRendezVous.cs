/*
 * Contract with one parameterless RendezVous method, defined by implementers.
 */
namespace UserPlugsBase.IPC
{
    public interface IRendezVous
    {
        void RendezVous();
    }
}
