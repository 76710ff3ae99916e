using System;
using System.Text;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// The settings of one communication link: the kind of link (<see cref="WorkMode"/>), the text
    /// encoding of commands and replies, and the timeouts and buffer sizes the client applies. The
    /// derived classes add the address of the link (port name, IP address, USB ids...).
    /// </summary>
    [Serializable]
    public abstract class CommSettings
    {
        protected CommSettings(CommMode workMode)
        {
            WorkMode = workMode;
            Encoding = Encoding.ASCII;
            ReadTimeout = 2000;
            WriteTimeout = 2000;
            ReadBufferSize = 4096;
            WriteBufferSize = 2048;
            MaxConnectRetryCount = 1;
        }

        /// <summary>
        /// The kind of link.
        /// </summary>
        public CommMode WorkMode { get; set; }

        /// <summary>
        /// The encoding used to turn text commands into bytes and replies into text.
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Milliseconds a read waits before it gives up.
        /// </summary>
        public int ReadTimeout { get; set; }

        /// <summary>
        /// Milliseconds a write waits before it gives up.
        /// </summary>
        public int WriteTimeout { get; set; }

        /// <summary>
        /// Size of the receive buffer in bytes.
        /// </summary>
        public int ReadBufferSize { get; set; }

        /// <summary>
        /// Size of the send buffer in bytes.
        /// </summary>
        public int WriteBufferSize { get; set; }

        /// <summary>
        /// How many times opening the link is tried before it counts as failed.
        /// </summary>
        public int MaxConnectRetryCount { get; set; }
    }
}
