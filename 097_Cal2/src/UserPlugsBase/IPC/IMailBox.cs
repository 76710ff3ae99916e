/*
 * Holds a single untyped Content value that can be read and replaced.
 */
namespace UserPlugsBase.IPC
{
    public interface IMailBox
    {
        object Content { get; set; }
    }
}
