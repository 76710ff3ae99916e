using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// A plain instrument on 127.0.0.1 for the adapter tests: it takes one connection, reads
    /// commands ending in a line feed (a carriage return before it is dropped) and writes back
    /// what <see cref="Answer"/> gives for each, ended with CR LF; a null answer stays silent.
    /// An instrument that talks unprompted sends <see cref="Streamed"/> every
    /// <see cref="StreamPeriod"/> milliseconds instead.
    /// </summary>
    public sealed class StandInInstrument : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _thread;
        private readonly List<string> _received = new List<string>();
        private volatile bool _stopped;

        public StandInInstrument(Func<string, string> answer)
        {
            Answer = answer;
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// The reply to one command, or null for none.
        /// </summary>
        public Func<string, string> Answer { get; private set; }

        /// <summary>
        /// A line the instrument sends by itself, again and again; null for none.
        /// </summary>
        public string Streamed { get; set; }

        /// <summary>
        /// The time between two unprompted lines, in milliseconds.
        /// </summary>
        public int StreamPeriod { get; set; } = 100;

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The commands received so far, in order.
        /// </summary>
        public string[] Received
        {
            get
            {
                lock (_received)
                    return _received.ToArray();
            }
        }

        private void Serve()
        {
            try
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    if (Streamed != null)
                    {
                        byte[] line = Encoding.ASCII.GetBytes(Streamed + "\r\n");
                        for (int i = 0; i < 30 && !_stopped; i++)
                        {
                            stream.Write(line, 0, line.Length);
                            Thread.Sleep(StreamPeriod);
                        }
                        return;
                    }
                    StringBuilder command = new StringBuilder();
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (b == '\r')
                            continue;
                        if (b != '\n')
                        {
                            command.Append((char)b);
                            continue;
                        }
                        string text = command.ToString();
                        command.Clear();
                        lock (_received)
                            _received.Add(text);
                        string reply = Answer(text);
                        if (reply != null)
                        {
                            byte[] bytes = Encoding.ASCII.GetBytes(reply + "\r\n");
                            stream.Write(bytes, 0, bytes.Length);
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _stopped = true;
            _listener.Stop();
        }
    }
}
