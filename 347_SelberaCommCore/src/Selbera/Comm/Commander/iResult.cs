using System;
using System.Text;
using Selbera.Comm.Core;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// The outcome of one exchange: the command, the link and policy it went through, and the bytes
    /// of the reply. <see cref="IsCorrect"/> is false when no reply came.
    /// </summary>
    [Serializable]
    public class iResult
    {
        /// <summary>
        /// An exchange that got no reply.
        /// </summary>
        public iResult()
            : this(null, null, null, null, false)
        {
        }

        /// <summary>
        /// An exchange that got no reply.
        /// </summary>
        public iResult(ICommClient commInstance, iCommand command, iPolicy policy)
            : this(commInstance, command, policy, null, false)
        {
        }

        /// <summary>
        /// An exchange whose reply is <paramref name="data"/>; it is correct when there is one.
        /// </summary>
        public iResult(ICommClient commInstance, iCommand command, iPolicy policy, byte[] data)
            : this(commInstance, command, policy, data, data != null)
        {
        }

        public iResult(ICommClient commInstance, iCommand command, iPolicy policy, byte[] data, bool isCorrect)
        {
            CommInstance = commInstance;
            Command = command;
            Policy = policy;
            Data = data;
            IsCorrect = isCorrect;
        }

        [NonSerialized]
        private ICommClient _commInstance;

        /// <summary>
        /// The link the exchange went through.
        /// </summary>
        public ICommClient CommInstance
        {
            get { return _commInstance; }
            private set { _commInstance = value; }
        }

        public iCommand Command { get; private set; }

        public iPolicy Policy { get; private set; }

        /// <summary>
        /// The reply bytes; null when no reply came.
        /// </summary>
        public byte[] Data { get; private set; }

        public bool IsCorrect { get; private set; }

        /// <summary>
        /// The reply bytes (null when no reply came).
        /// </summary>
        public byte[] GetResultBytes()
        {
            return Data;
        }

        /// <summary>
        /// The reply as text in the encoding of the link (ASCII when unknown); empty when no reply
        /// came.
        /// </summary>
        public string GetResultString()
        {
            if (Data == null)
                return string.Empty;
            Encoding encoding = Encoding.ASCII;
            if (CommInstance != null && CommInstance.Settings != null && CommInstance.Settings.Encoding != null)
                encoding = CommInstance.Settings.Encoding;
            return encoding.GetString(Data);
        }

        /// <summary>
        /// The text of the command that was sent (without its terminator); empty when unknown.
        /// </summary>
        public string GetCommandString()
        {
            return Command == null ? string.Empty : Command.ToString();
        }

        public override string ToString()
        {
            return (Command == null ? string.Empty : Command + " -> ") + GetResultString();
        }
    }
}
