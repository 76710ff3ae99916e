/*
 * Contract for anything that exposes a read-only name.
 */
namespace Selbera.DynamicDataDisplay.Controls.Interfaces
{
    public interface INameable
    {
        string Name { get; }
    }
}
