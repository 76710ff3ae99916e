using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace BroadcastLibrary
{
    /// <summary>
    /// Sends a text as a UDP datagram (UTF-8) to a port at a (broadcast) address.
    /// </summary>
    public class BoardcastSender
    {
        private readonly IPEndPoint _Target;

        public BoardcastSender(int port, IPAddress address)
        {
            _Target = new IPEndPoint(address, port);
        }

        /// <summary>
        /// Sends <paramref name="message"/> after <paramref name="delayMilliseconds"/>, without
        /// waiting; a failed send is dropped (the search simply finds nothing).
        /// </summary>
        public Task SendAsync(string message, int delayMilliseconds)
        {
            return Task.Run(() =>
            {
                if (delayMilliseconds > 0)
                {
                    System.Threading.Thread.Sleep(delayMilliseconds);
                }
                try
                {
                    Send(message);
                }
                catch (SocketException)
                {
                }
            });
        }

        /// <summary>
        /// Sends <paramref name="message"/> now.
        /// </summary>
        public void Send(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message ?? string.Empty);
            using (UdpClient client = new UdpClient())
            {
                client.EnableBroadcast = true;
                client.Send(data, data.Length, _Target);
            }
        }
    }
}
