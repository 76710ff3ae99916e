/*
 * Exposes a settable version string plus an UpdateVersion hook, with the updating behaviour left
 * to implementers.
 */
namespace Selbera.ACal.Dto.Interfaces
{
    public interface IDataVersion
    {
        string DataVersion { get; set; }
        void UpdateVersion();
    }
}
