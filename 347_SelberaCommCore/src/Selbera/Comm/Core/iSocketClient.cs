/*
 * Runs a TCP or UDP link for CommClientBase. Open discards any earlier socket and connects a new
 * one, with a bounded wait for TCP. It stores the socket in _socket and starts a background thread
 * that feeds everything received to OnReceived. The field alone marks an open link: Close clears
 * it before shutting the socket. The receive thread closes the link only if its socket is still
 * the one in the field, so an old thread cannot end a newer link.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// A network link, made from <see cref="SocketCommSettings"/>: a TCP connection when the
    /// settings are connection oriented, otherwise UDP datagrams to the address and port.
    /// </summary>
    public class iSocketClient : CommClientBase
    {
        private Socket _socket;

        public iSocketClient(IPAddress ipAddress, int port, bool isConnectionOriented)
            : this(new SocketCommSettings(ipAddress, port, isConnectionOriented))
        {
        }

        public iSocketClient(SocketCommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// The socket of the open link; null while closed.
        /// </summary>
        public Socket Client
        {
            get { return _socket; }
        }

        public override bool IsOpen
        {
            get
            {
                // Copied once, because Close on the receive thread may null the field between the
                // checks below.
                Socket socket = _socket;
                if (socket == null)
                    return false;
                SocketCommSettings settings = Settings as SocketCommSettings;
                // A UDP socket has no real connection state, so for datagrams the link counts as
                // open for as long as a socket exists.
                if (settings != null && !settings.IsConnectionOriented)
                    return true;
                return socket.Connected;
            }
        }

        public override void Close()
        {
            Socket socket = _socket;
            _socket = null;
            if (socket == null)
                return;
            try
            {
                // Shutdown can throw on a socket that has already failed; the error is ignored so
                // that Close still runs.
                if (socket.Connected)
                    socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException)
            {
            }
            socket.Close();
        }

        public override void Write(byte[] data)
        {
            if (data == null || data.Length == 0)
                return;
            if (!IsOpen)
                throw new InvalidOperationException("The socket is not open.");
            _socket.Send(data);
        }

        protected override bool Open()
        {
            SocketCommSettings settings = Settings as SocketCommSettings;
            if (settings == null || settings.IPAddress == null)
                return false;
            Close();
            Socket socket;
            if (settings.IsConnectionOriented)
            {
                socket = new Socket(settings.IPAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                // Turns off Nagle's delay so that short request frames are sent at once.
                socket.NoDelay = true;
                IAsyncResult pending = socket.BeginConnect(settings.IPAddress, settings.Port, null, null);
                // Waits at most SocketConnectTimeout; on time-out the half-made socket is closed
                // and Open reports failure. A refused connection instead throws from EndConnect to
                // the caller.
                if (!pending.AsyncWaitHandle.WaitOne(settings.SocketConnectTimeout))
                {
                    socket.Close();
                    return false;
                }
                socket.EndConnect(pending);
            }
            else
            {
                socket = new Socket(settings.IPAddress.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                // Connecting a UDP socket sets the default peer for Send and limits receiving to
                // datagrams from that address and port.
                socket.Connect(settings.IPAddress, settings.Port);
            }
            socket.ReceiveBufferSize = settings.ReadBufferSize;
            socket.SendBufferSize = settings.WriteBufferSize;
            socket.SendTimeout = settings.WriteTimeout;
            _socket = socket;
            Thread receiver = new Thread(() => Receive(socket));
            receiver.IsBackground = true;
            receiver.Start();
            return true;
        }

        /// <summary>
        /// Queues what arrives on the socket until it is closed.
        /// </summary>
        private void Receive(Socket socket)
        {
            // The buffer is at least 1024 bytes: a 512-byte receive buffer still gives 1024, and
            // 8192 gives 8192. The same array is reused on every pass.
            byte[] buffer = new byte[Math.Max(1024, socket.ReceiveBufferSize)];
            try
            {
                while (true)
                {
                    int read = socket.Receive(buffer);
                    if (read <= 0)
                        break;
                    OnReceived(buffer, read);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            if (_socket == socket)
                Close();
        }
    }
}
