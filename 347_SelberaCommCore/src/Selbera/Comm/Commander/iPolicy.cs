using System;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// How one command is exchanged: how long to wait for the first byte of the reply
    /// (<see cref="RequestTimeOut"/>), how long a pause after the last byte ends the reply
    /// (<see cref="ReceiveIdleTimeOut"/>), how often the command is sent when no reply comes
    /// (<see cref="TryCount"/>), and the characters that end a reply at once (<see cref="Eof"/>).
    /// </summary>
    [Serializable]
    public class iPolicy
    {
        /// <summary>
        /// 2000 ms for the first byte, 200 ms idle ends the reply, one attempt.
        /// </summary>
        public iPolicy()
            : this(2000, 200, 1)
        {
        }

        public iPolicy(int requestTimeOut, int receiveIdleTimeOut, int tryCount, params char[] eof)
        {
            RequestTimeOut = requestTimeOut;
            ReceiveIdleTimeOut = receiveIdleTimeOut;
            TryCount = tryCount;
            Eof = eof ?? new char[0];
        }

        /// <summary>
        /// Milliseconds to wait for the first byte of the reply.
        /// </summary>
        public int RequestTimeOut { get; set; }

        /// <summary>
        /// Milliseconds without a new byte after which the reply counts as complete.
        /// </summary>
        public int ReceiveIdleTimeOut { get; set; }

        /// <summary>
        /// How many times the command is sent when no reply comes.
        /// </summary>
        public int TryCount { get; set; }

        /// <summary>
        /// Characters that end the reply as soon as one of them arrives last; empty for none.
        /// </summary>
        public char[] Eof { get; set; }
    }
}
