namespace Selbera.Comm.Core
{
    /// <summary>
    /// The byte link to one instrument: open it, write bytes, read what has arrived.
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// The settings the link was made with.
        /// </summary>
        CommSettings Settings { get; }

        /// <summary>
        /// Raised when bytes have arrived; read them with <see cref="Read"/>.
        /// </summary>
        event DataReceivedEventHandler DataReceived;

        /// <summary>
        /// True while the link is open.
        /// </summary>
        bool IsOpen { get; }

        /// <summary>
        /// Number of received bytes that have not been read yet.
        /// </summary>
        int Available { get; }

        /// <summary>
        /// Takes new settings; an open link is closed so that the next
        /// <see cref="Connect"/> uses them.
        /// </summary>
        void SetCommSettings(CommSettings settings);

        /// <summary>
        /// Opens the link. Returns false when it cannot be opened.
        /// </summary>
        bool Connect();

        /// <summary>
        /// Closes the link.
        /// </summary>
        void Close();

        /// <summary>
        /// Sends the bytes.
        /// </summary>
        void Write(byte[] data);

        /// <summary>
        /// Sends <paramref name="count"/> bytes of <paramref name="data"/> from
        /// <paramref name="offset"/>.
        /// </summary>
        void Write(byte[] data, int offset, int count);

        /// <summary>
        /// Takes every received byte that has not been read yet. Returns their count; with none
        /// waiting, <paramref name="data"/> is null and the result 0.
        /// </summary>
        int Read(out byte[] data);

        /// <summary>
        /// Drops unread received bytes and unsent bytes.
        /// </summary>
        void ClearAllBuffer();

        /// <summary>
        /// Drops unread received bytes.
        /// </summary>
        void ClearInBuffer();
    }
}
