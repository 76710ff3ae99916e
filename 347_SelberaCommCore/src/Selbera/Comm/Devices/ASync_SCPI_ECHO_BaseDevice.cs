using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Driver base for SCPI instruments that also send commands of their own at any time (e.g.
    /// "NOTIFY:BARCODE 4711" when a code is scanned). Everything the instrument sends is taken
    /// line by line as it arrives: a line whose command word (the text before the first blank) is
    /// a key of <see cref="commandEventHandlers"/> is a notification and goes to that handler,
    /// with the rest of the line as <see cref="AsyncSCPIEventArgs.Data"/>; every other line is
    /// the reply to the query being executed.
    /// </summary>
    [Serializable]
    public class ASync_SCPI_ECHO_BaseDevice : SCPI_ECHO_BaseDevice
    {
        /// <summary>
        /// The notification handlers by command word; the driver fills it in
        /// <see cref="InitializeCommandEventHandlers"/>.
        /// </summary>
        protected Dictionary<string, EventHandler<AsyncSCPIEventArgs>> commandEventHandlers =
            new Dictionary<string, EventHandler<AsyncSCPIEventArgs>>();

        [NonSerialized]
        private List<byte> _pending = new List<byte>();
        [NonSerialized]
        private Queue<byte[]> _replies = new Queue<byte[]>();
        [NonSerialized]
        private AutoResetEvent _replyArrived = new AutoResetEvent(false);

        public ASync_SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            AttachReceiver();
        }

        public ASync_SCPI_ECHO_BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            AttachReceiver();
        }

        public ASync_SCPI_ECHO_BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            AttachReceiver();
        }

        public ASync_SCPI_ECHO_BaseDevice(CommSettings settings)
            : base(settings)
        {
            AttachReceiver();
        }

        public ASync_SCPI_ECHO_BaseDevice(ICommClient commInstance)
            : base(commInstance)
        {
            AttachReceiver();
        }

        /// <summary>
        /// Registers the notification handlers of the driver; none by default.
        /// </summary>
        protected virtual void InitializeCommandEventHandlers()
        {
        }

        /// <summary>
        /// Stops taking what the instrument sends: the link's data is no longer read here.
        /// </summary>
        protected virtual void ClearCommandEventHandlers()
        {
            if (CommInstance != null)
                CommInstance.DataReceived -= OnDataReceived;
        }

        /// <summary>
        /// Sends the command and waits for the reply line. While <see cref="SCPI_ECHO_BaseDevice.IsSupportECHO"/>
        /// is set, a first line that repeats the command is the echo and the reply is the line
        /// after it; the result then holds both lines.
        /// </summary>
        public override iResult Execute(iCommand command, iPolicy policy)
        {
            if (policy == null)
                policy = Policy ?? new iPolicy();
            if (command == null || command.Data == null || CommInstance == null)
                return new iResult(CommInstance, command, policy);

            lock (ExecuteLock)
            {
                if (!CommInstance.IsOpen && !CommInstance.Connect())
                    return new iResult(CommInstance, command, policy);

                int tries = Math.Max(1, policy.TryCount);
                for (int i = 0; i < tries; i++)
                {
                    lock (_replies)
                    {
                        _replies.Clear();
                    }
                    try
                    {
                        CommInstance.Write(command.Data);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    byte[] reply = WaitReply(command, policy);
                    if (reply != null)
                        return new iResult(CommInstance, command, policy, reply);
                }
                return new iResult(CommInstance, command, policy);
            }
        }

        /// <summary>
        /// Sends the command without waiting for a reply. Without <paramref name="isLock"/> it does
        /// not wait for a query in progress: the answers to the instrument's notifications are
        /// sent that way while the instrument may be waiting for them.
        /// </summary>
        public iResult ExetuteNonQuery(iCommand command, bool isLock)
        {
            if (isLock)
                return ExetuteNonQuery(command);
            if (command == null || command.Data == null || CommInstance == null)
                return new iResult(CommInstance, command, Policy);
            try
            {
                if (!CommInstance.IsOpen && !CommInstance.Connect())
                    return new iResult(CommInstance, command, Policy);
                CommInstance.Write(command.Data);
                return new iResult(CommInstance, command, Policy, new byte[0], true);
            }
            catch (Exception)
            {
                return new iResult(CommInstance, command, Policy);
            }
        }

        private void AttachReceiver()
        {
            if (CommInstance != null)
                CommInstance.DataReceived += OnDataReceived;
            InitializeCommandEventHandlers();
        }

        /// <summary>
        /// The next reply line (with the echo line before it), or null when none comes within
        /// the request timeout.
        /// </summary>
        private byte[] WaitReply(iCommand command, iPolicy policy)
        {
            byte[] echo = null;
            DateTime sentAt = DateTime.Now;
            while (true)
            {
                byte[] line = null;
                lock (_replies)
                {
                    if (_replies.Count > 0)
                        line = _replies.Dequeue();
                }
                if (line != null)
                {
                    if (echo == null && IsSupportECHO && IsEcho(line, command))
                    {
                        echo = line;
                        continue;
                    }
                    if (echo == null)
                        return line;
                    byte[] both = new byte[echo.Length + 1 + line.Length];
                    Array.Copy(echo, both, echo.Length);
                    both[echo.Length] = (byte)'\n';
                    Array.Copy(line, 0, both, echo.Length + 1, line.Length);
                    return both;
                }
                int left = policy.RequestTimeOut - (int)(DateTime.Now - sentAt).TotalMilliseconds;
                if (left <= 0)
                    return echo;
                _replyArrived.WaitOne(Math.Min(left, 100));
            }
        }

        private bool IsEcho(byte[] line, iCommand command)
        {
            return Decode(line).Trim() == command.ToString().Trim();
        }

        private string Decode(byte[] line)
        {
            Encoding encoding = CommInstance.Settings == null || CommInstance.Settings.Encoding == null
                ? Encoding.ASCII
                : CommInstance.Settings.Encoding;
            return encoding.GetString(line);
        }

        /// <summary>
        /// Takes the bytes that arrived and sorts each complete line into a notification or a
        /// reply.
        /// </summary>
        private void OnDataReceived()
        {
            byte[] data;
            if (CommInstance.Read(out data) <= 0)
                return;
            List<byte[]> lines = new List<byte[]>();
            lock (_pending)
            {
                _pending.AddRange(data);
                int start = 0;
                for (int i = 0; i < _pending.Count; i++)
                {
                    if (!IsLineEnd(_pending[i]))
                        continue;
                    if (i > start)
                        lines.Add(_pending.GetRange(start, i - start).ToArray());
                    start = i + 1;
                }
                _pending.RemoveRange(0, start);
            }
            foreach (byte[] line in lines)
                Dispatch(line);
        }

        private bool IsLineEnd(byte b)
        {
            char[] ends = CmdPostfixs == null || CmdPostfixs.Length == 0 ? new[] { '\n' } : CmdPostfixs;
            foreach (char c in ends)
            {
                if (c < 0x100 && b == (byte)c)
                    return true;
            }
            return b == (byte)'\n';
        }

        private void Dispatch(byte[] line)
        {
            string text = Decode(line).Trim('\0', '\r', '\n', ' ');
            int blank = text.IndexOf(' ');
            string commandWord = blank < 0 ? text : text.Substring(0, blank);
            EventHandler<AsyncSCPIEventArgs> handler;
            if (commandEventHandlers != null && commandEventHandlers.TryGetValue(commandWord, out handler) && handler != null)
            {
                string data = blank < 0 ? string.Empty : text.Substring(blank + 1).Trim();
                AsyncSCPIEventArgs args = new AsyncSCPIEventArgs(data, commandWord);
                // Not on the receiving thread: a handler that queries the instrument must not
                // hold up the replies it waits for.
                ThreadPool.QueueUserWorkItem(state => handler(this, args));
                return;
            }
            lock (_replies)
            {
                _replies.Enqueue(line);
            }
            _replyArrived.Set();
        }
    }
}
