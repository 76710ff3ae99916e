using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Cal2.Tests
{
    /// <summary>
    /// The tests that talk to a stand-in instrument run one at a time, after the parallel ones: a
    /// driver's first connect of a run takes most of a second under Mono, and beside the program
    /// tests' processes it outlasted the drivers' 3 s connect timeout.
    /// </summary>
    [Xunit.CollectionDefinition("Instruments", DisableParallelization = true)]
    public class InstrumentsCollection
    {
    }

    /// <summary>
    /// A plain instrument on 127.0.0.1 for the driver and adapter tests: it takes one connection,
    /// cuts what arrives into requests (at a terminator byte, a carriage return before a line feed
    /// dropped too, or each received block for binary protocols), records them and writes back
    /// what the test's answer function gives (nothing when it gives null). A streaming instrument
    /// sends one line again and again instead, unprompted.
    /// </summary>
    internal sealed class StandInInstrument : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Func<byte[], byte[]> _answer;
        private readonly int _terminator;
        private readonly byte[] _streamed;
        private readonly int _streamPeriod;
        private readonly List<byte[]> _requests = new List<byte[]>();
        private volatile bool _stopped;

        private StandInInstrument(int terminator, Func<byte[], byte[]> answer, byte[] streamed = null, int streamPeriod = 0)
        {
            _terminator = terminator;
            _answer = answer;
            _streamed = streamed;
            _streamPeriod = streamPeriod;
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
        /// An ASCII line instrument: commands end with a line feed, replies get CR LF.
        /// </summary>
        public static StandInInstrument Lines(Func<string, string> answer)
        {
            return Text('\n', Encoding.ASCII, command =>
            {
                string reply = answer(command);
                return reply == null ? null : reply + "\r\n";
            });
        }

        /// <summary>
        /// An instrument that sends <paramref name="line"/> (with CR LF) every
        /// <paramref name="period"/> milliseconds, 30 times at most.
        /// </summary>
        public static StandInInstrument Streaming(string line, int period)
        {
            return new StandInInstrument('\n', request => null, Encoding.ASCII.GetBytes(line + "\r\n"), period);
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
                    for (int i = 0; _streamed != null && i < 30 && !_stopped; i++)
                    {
                        stream.Write(_streamed, 0, _streamed.Length);
                        Thread.Sleep(_streamPeriod);
                    }
                    byte[] buffer = new byte[4096];
                    List<byte> pending = new List<byte>();
                    int read;
                    while (_streamed == null && (read = stream.Read(buffer, 0, buffer.Length)) > 0)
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
                            if (_terminator == '\n' && pending.Count > 0 && pending[pending.Count - 1] == '\r')
                                pending.RemoveAt(pending.Count - 1);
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
            _stopped = true;
            _listener.Stop();
        }
    }
}
