using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The HP 34401A driver (a SCPIBaseDevice) talks over TCP to a plain stand-in instrument on
    /// 127.0.0.1 that answers SCPI queries line by line.
    /// </summary>
    public class ScpiDeviceOverTcpTests : IDisposable
    {
        private readonly TcpListener _listener;
        private readonly Thread _instrument;
        private readonly List<string> _received = new List<string>();
        private readonly Dictionary<string, string> _answers = new Dictionary<string, string>
        {
            { "*IDN?", "HEWLETT-PACKARD,34401A,3146A12345,11-5-2" },
            { "READ?", "+1.23450000E+00" },
        };

        public ScpiDeviceOverTcpTests()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            _instrument = new Thread(Serve) { IsBackground = true };
            _instrument.Start();
        }

        private int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        /// <summary>
        /// Reads commands ending in a line feed; answers the queries it knows, stays silent
        /// otherwise (a SCPI instrument does not answer setting commands).
        /// </summary>
        private void Serve()
        {
            try
            {
                using (TcpClient client = _listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StringBuilder line = new StringBuilder();
                    int b;
                    while ((b = stream.ReadByte()) >= 0)
                    {
                        if (b != '\n')
                        {
                            line.Append((char)b);
                            continue;
                        }
                        string command = line.ToString().Trim();
                        line.Clear();
                        lock (_received)
                            _received.Add(command);
                        string answer;
                        if (_answers.TryGetValue(command, out answer))
                        {
                            byte[] reply = Encoding.ASCII.GetBytes(answer + "\n");
                            stream.Write(reply, 0, reply.Length);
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

        [Fact]
        public void DriverSendsScpiQueriesAndParsesTheReplies()
        {
            HP34401A meter = new HP34401A(IPAddress.Loopback, Port);
            // Short waits: the stand-in stays silent on setting commands such as SYST:LOCal.
            meter.Policy = new Selbera.Comm.Commander.iPolicy(500, 50, 1);
            try
            {
                iResponse<string> idn = meter.IDN();
                Assert.True(idn.IsCorrect);
                Assert.Equal("HEWLETT-PACKARD,34401A,3146A12345,11-5-2", idn.Result);

                Assert.True(meter.IsExist());
                Assert.Equal("3146A12345", meter.GetSN());

                iResponse<double> reading = meter.GetMeasureValue();
                Assert.True(reading.IsCorrect);
                Assert.Equal(1.2345, reading.Result, 6);
            }
            finally
            {
                meter.Close();
            }

            // Closing puts the meter back to local control.
            lock (_received)
            {
                Assert.Equal(new[] { "*IDN?", "*IDN?", "*IDN?", "READ?" }, _received.GetRange(0, 4).ToArray());
                Assert.Equal("SYST:LOCal", _received[4]);
            }
        }

        [Fact]
        public void QueryWithoutReplyEndsInFault0000()
        {
            SCPIBaseDevice device = new SCPIBaseDevice(IPAddress.Loopback, Port);
            device.Policy = new Selbera.Comm.Commander.iPolicy(300, 50, 1);
            try
            {
                iResponse<string> reply = device.OnExecute("SYST:UNKNOWN?");
                Assert.False(reply.IsCorrect);
                Assert.Equal(Selbera.Comm.Commander.iErrorCode.Fault0000, reply.ErrorCode);
                Assert.Single(reply.Content);
            }
            finally
            {
                device.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
