/*
 * Base for transport clients: subclasses supply Open, Close, Write and IsOpen, and deliver
 * incoming bytes through OnReceived or by overriding Poll. Received bytes collect in one locked
 * list. Read drains all of it at once, Available counts it, and ClearInBuffer discards it, each
 * calling Poll first so that pull-based transports are up to date. Connect retries Open up to the
 * configured count. SetCommSettings closes an open link before swapping the settings, so the new
 * ones apply at the next Connect.
 */
using System;
using Selbera.Comm.Commander;
using System.Collections.Generic;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// What every client shares: a receive queue filled by the transport, the
    /// <see cref="IClient.DataReceived"/> event and the settings.
    /// </summary>
    public abstract class CommClientBase : ICommClient
    {
        private readonly List<byte> _received = new List<byte>();
        /// <summary>
        /// Every access to _received takes this lock, so bytes queued by OnReceived and the drains
        /// done by Read or ClearInBuffer never interleave inside a list operation.
        /// </summary>
        private readonly object _receivedLock = new object();
        private CommSettings _settings;

        protected CommClientBase(CommSettings settings)
        {
            _settings = settings;
        }

        public CommSettings Settings
        {
            get { return _settings; }
        }

        public event DataReceivedEventHandler DataReceived;

        public abstract bool IsOpen { get; }

        public int Available
        {
            get
            {
                Poll();
                lock (_receivedLock)
                {
                    return _received.Count;
                }
            }
        }

        public virtual void SetCommSettings(CommSettings settings)
        {
            if (IsOpen)
                Close();
            _settings = settings;
        }

        public bool Connect()
        {
            if (IsOpen)
                return true;
            // There is always at least one try: null settings or a count of 0 or less still try
            // once, and a count of 3 tries up to 3 times.
            int tries = Math.Max(1, _settings == null ? 1 : _settings.MaxConnectRetryCount);
            for (int i = 0; i < tries; i++)
            {
                try
                {
                    // An Open that returns false goes straight to the next try; only an exception
                    // leads to a Close first.
                    if (Open())
                        return true;
                }
                catch (Exception)
                {
                    try
                    {
                        // Errors from Close are swallowed so the remaining tries still run.
                        Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }

        public abstract void Close();

        public abstract void Write(byte[] data);

        /// <summary>
        /// Copies the slice into a new array for the abstract Write; offset 2 with count 3 sends
        /// data[2], data[3] and data[4]. Out-of-range bounds throw from Array.Copy.
        /// </summary>
        public void Write(byte[] data, int offset, int count)
        {
            byte[] part = new byte[count];
            Array.Copy(data, offset, part, 0, count);
            Write(part);
        }

        public int Read(out byte[] data)
        {
            Poll();
            lock (_receivedLock)
            {
                // An empty queue yields null rather than an empty array, and 0 is returned.
                if (_received.Count == 0)
                {
                    data = null;
                    return 0;
                }
                // Takes everything queued, so one Read may hold several replies or only part of
                // one.
                data = _received.ToArray();
                _received.Clear();
                return data.Length;
            }
        }

        /// <summary>
        /// Subclasses may override this to clear more; the base clears only the receive queue.
        /// </summary>
        public virtual void ClearAllBuffer()
        {
            ClearInBuffer();
        }

        public void ClearInBuffer()
        {
            Poll();
            lock (_receivedLock)
            {
                _received.Clear();
            }
        }

        /// <summary>
        /// Writes the command's data; nothing for a command without data.
        /// </summary>
        public void ExetuteNonQuery(iCommand command)
        {
            if (command == null || command.Data == null)
                return;
            Write(command.Data);
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Opens the transport per <see cref="Settings"/>.
        /// </summary>
        protected abstract bool Open();

        /// <summary>
        /// Moves bytes the transport holds into the receive queue; transports that push their
        /// bytes through <see cref="OnReceived"/> need not do anything here.
        /// </summary>
        protected virtual void Poll()
        {
        }

        /// <summary>
        /// Queues received bytes and raises <see cref="DataReceived"/>.
        /// </summary>
        protected void OnReceived(byte[] data, int count)
        {
            if (count <= 0)
                return;
            lock (_receivedLock)
            {
                // Only the first count bytes are queued, so a larger reused buffer can be passed
                // in.
                for (int i = 0; i < count; i++)
                    _received.Add(data[i]);
            }
            // The handler is copied before the null check and invoked after the lock is released.
            // It receives no arguments, so it has to call Read or Available to get the bytes.
            DataReceivedEventHandler handler = DataReceived;
            if (handler != null)
                handler();
        }
    }
}
