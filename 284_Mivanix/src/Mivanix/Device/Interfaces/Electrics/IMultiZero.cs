/*
 * Declares opening and closing zero, and whether closing is needed.
 */
namespace Cal2.Device.Interfaces.Electrics
{
    public interface IMultiZero
    {
        bool IsNeedCloseZero { get; }
        bool OpenZero();
        bool CloseZero();
    }
}
