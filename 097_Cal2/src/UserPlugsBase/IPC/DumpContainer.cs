namespace UserPlugsBase.IPC
{
    /// <summary>
    /// The container that holds what a channel has dumped (see <see cref="IReliability"/>).
    /// </summary>
    public class DumpContainer
    {
    }
}
