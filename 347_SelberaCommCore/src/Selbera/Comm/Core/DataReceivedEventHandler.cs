namespace Selbera.Comm.Core
{
    /// <summary>
    /// Raised by a client when bytes have arrived on its link; the handler reads them with
    /// <see cref="IClient.Read"/>.
    /// </summary>
    public delegate void DataReceivedEventHandler();
}
