using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// A plain instrument on 127.0.0.1 for the driver tests: it takes one connection, cuts what
    /// arrives into requests (at a terminator byte, or each received block for binary
    /// protocols), records them and writes back what the test's answer function gives (nothing
    /// when it gives null).
    /// </summary>
    internal sealed class StandInInstrument : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Func<byte[], byte[]> _answer;
        private readonly int _terminator;
        private readonly List<byte[]> _requests = new List<byte[]>();

        private StandInInstrument(int terminator, Func<byte[], byte[]> answer)
        {
            _terminator = terminator;
            _answer = answer;
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Thread serve = new Thread(Serve) { IsBackground = true };
            serve.Start();
        }

        /// <summary>
        /// A text instrument: requests end with <paramref name="terminator"/>; the answer gets the
        /// request without it and returns the reply text, terminator included.
        /// </summary>
        public static StandInInstrument Text(char terminator, Encoding encoding, Func<string, string> answer)
        {
            return new StandInInstrument(terminator, request =>
            {
                string reply = answer(encoding.GetString(request));
                return reply == null ? null : encoding.GetBytes(reply);
            });
        }

        /// <summary>
        /// A binary instrument: every block that arrives is one request.
        /// </summary>
        public static StandInInstrument Binary(Func<byte[], byte[]> answer)
        {
            return new StandInInstrument(-1, answer);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// The requests received so far (text requests without their terminator).
        /// </summary>
        public List<byte[]> Requests
        {
            get
            {
                lock (_requests)
                    return new List<byte[]>(_requests);
            }
        }

        public List<string> TextRequests(Encoding encoding)
        {
            List<string> texts = new List<string>();
            foreach (byte[] request in Requests)
                texts.Add(encoding.GetString(request));
            return texts;
        }

        private void Serve()
        {
            try
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    byte[] buffer = new byte[4096];
                    List<byte> pending = new List<byte>();
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        if (_terminator < 0)
                        {
                            byte[] block = new byte[read];
                            Array.Copy(buffer, block, read);
                            Answer(stream, block);
                            continue;
                        }
                        for (int i = 0; i < read; i++)
                        {
                            if (buffer[i] != _terminator)
                            {
                                pending.Add(buffer[i]);
                                continue;
                            }
                            byte[] request = pending.ToArray();
                            pending.Clear();
                            Answer(stream, request);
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

        private void Answer(NetworkStream stream, byte[] request)
        {
            lock (_requests)
                _requests.Add(request);
            byte[] reply = _answer(request);
            if (reply != null && reply.Length > 0)
                stream.Write(reply, 0, reply.Length);
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
