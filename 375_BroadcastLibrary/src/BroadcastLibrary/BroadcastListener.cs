using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace BroadcastLibrary
{
    /// <summary>
    /// Listens on a UDP port. Each received datagram is cut at the splitter into messages; each
    /// message goes through the analysis and then to the handler, and a non-empty text the handler
    /// returns is sent back to the sender.
    /// </summary>
    public class BroadcastListener : IDisposable
    {
        /// <summary>
        /// The port listened on; a change applies from the next <see cref="StartListening"/>.
        /// </summary>
        public int listeningPort;

        private readonly string _Splitter;
        private readonly Func<string, string> _Analysis;
        private readonly Func<string, string> _Handler;
        private UdpClient _Client;
        private Thread _Thread;

        public BroadcastListener(int port, string splitter, Func<string, string> analysis, Func<string, string> handler)
        {
            listeningPort = port;
            _Splitter = string.IsNullOrEmpty(splitter) ? Global.BroadcastMsgSplitter : splitter;
            _Analysis = analysis;
            _Handler = handler;
        }

        /// <summary>
        /// Whether the listener is receiving.
        /// </summary>
        public bool IsListening
        {
            get { return _Client != null; }
        }

        /// <summary>
        /// Starts receiving on <see cref="listeningPort"/> (a background thread); a listener
        /// already running is restarted.
        /// </summary>
        public void StartListening()
        {
            StopListening();
            UdpClient client = new UdpClient();
            client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            client.Client.Bind(new IPEndPoint(IPAddress.Any, listeningPort));
            _Client = client;
            _Thread = new Thread(() => Receive(client)) { IsBackground = true, Name = "BroadcastListener" };
            _Thread.Start();
        }

        /// <summary>
        /// Stops receiving.
        /// </summary>
        public void StopListening()
        {
            UdpClient client = _Client;
            _Client = null;
            if (client != null)
            {
                client.Close();
            }
        }

        private void Receive(UdpClient client)
        {
            while (true)
            {
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = client.Receive(ref remote);
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                string text = Encoding.UTF8.GetString(data);
                foreach (string part in text.Split(new[] { _Splitter }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string content = _Analysis != null ? _Analysis(part) : part;
                    string reply = _Handler != null ? _Handler(content) : null;
                    if (!string.IsNullOrEmpty(reply))
                    {
                        byte[] replyData = Encoding.UTF8.GetBytes(reply + _Splitter);
                        try
                        {
                            client.Send(replyData, replyData.Length, remote);
                        }
                        catch (SocketException)
                        {
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            StopListening();
        }
    }
}
