using System;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// A command as the bytes that go on the link.
    /// </summary>
    [Serializable]
    public abstract class iCommand
    {
        /// <summary>
        /// The bytes to send.
        /// </summary>
        public byte[] Data { get; protected set; }
    }
}
