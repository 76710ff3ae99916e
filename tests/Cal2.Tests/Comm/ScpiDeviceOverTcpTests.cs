using System.Collections.Generic;
using System.Net;
using System.Text;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The HP 34401A driver (a SCPIBaseDevice) talks over TCP to a plain stand-in instrument on
    /// 127.0.0.1 that answers SCPI queries line by line.
    /// </summary>
    [Collection("Instruments")]
    public class ScpiDeviceOverTcpTests
    {
        /// <summary>
        /// Answers the queries it knows, stays silent otherwise (a SCPI instrument does not answer
        /// setting commands).
        /// </summary>
        private static StandInInstrument Meter()
        {
            return StandInInstrument.Text('\n', Encoding.ASCII, command =>
                command == "*IDN?" ? "HEWLETT-PACKARD,34401A,3146A12345,11-5-2\n" : command == "READ?" ? "+1.23450000E+00\n" : null);
        }

        [Fact]
        public void DriverSendsScpiQueriesAndParsesTheReplies()
        {
            using (StandInInstrument instrument = Meter())
            {
                HP34401A meter = new HP34401A(IPAddress.Loopback, instrument.Port);
                // Short waits: the stand-in stays silent on setting commands such as SYST:LOCal.
                meter.Policy = new Selbera.Comm.Commander.iPolicy(500, 50, 1);
                try
                {
                    iResponse<string> idn = meter.IDN();
                    Assert.True(idn.IsCorrect);
                    // The reply's trailing newline is absent from the result.
                    Assert.Equal("HEWLETT-PACKARD,34401A,3146A12345,11-5-2", idn.Result);

                    Assert.True(meter.IsExist());
                    // The serial is the third comma-separated field of the identity reply.
                    Assert.Equal("3146A12345", meter.GetSN());

                    iResponse<double> reading = meter.GetMeasureValue();
                    Assert.True(reading.IsCorrect);
                    // The reply +1.23450000E+00 is scientific notation for 1.2345.
                    Assert.Equal(1.2345, reading.Result, 6);
                }
                finally
                {
                    meter.Close();
                }

                // Closing puts the meter back to local control.
                List<string> received = instrument.TextRequests(Encoding.ASCII);
                // IDN, IsExist and GetSN each send their own *IDN?, giving three in a row before
                // READ?.
                Assert.Equal(new[] { "*IDN?", "*IDN?", "*IDN?", "READ?" }, received.GetRange(0, 4).ToArray());
                Assert.Equal("SYST:LOCal", received[4]);
            }
        }

        [Fact]
        public void QueryWithoutReplyEndsInFault0000()
        {
            using (StandInInstrument instrument = Meter())
            {
                SCPIBaseDevice device = new SCPIBaseDevice(IPAddress.Loopback, instrument.Port);
                device.Policy = new Selbera.Comm.Commander.iPolicy(300, 50, 1);
                try
                {
                    iResponse<string> reply = device.OnExecute("SYST:UNKNOWN?");
                    Assert.False(reply.IsCorrect);
                    Assert.Equal(Selbera.Comm.Commander.iErrorCode.Fault0000, reply.ErrorCode);
                    // Even without a reply, the response holds exactly one content entry.
                    Assert.Single(reply.Content);
                }
                finally
                {
                    device.Close();
                }
            }
        }

        [Fact]
        public void NanovoltmeterSetsTheNullStateInDcVoltage()
        {
            // The 34420A takes commands ending in CR and answers FUNC? with the short name "VOLT"
            // in DC voltage.
            string nullState = "0";
            // Replies end with CR LF, although commands end with CR alone.
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.ASCII, c =>
            {
                // The state answer turns to 1 only after the ON command arrives, so a read-back
                // before it would report 0.
                if (c == "VOLT:NULL:STATe ON")
                    nullState = "1";
                return c == ":FUNCtion?" ? "\"VOLT\"\r\n" : c == "VOLT:NULL:STATe?" ? nullState + "\r\n" : null;
            }))
            {
                HP34420A meter = new HP34420A(IPAddress.Loopback, instrument.Port);
                meter.Policy = new Selbera.Comm.Commander.iPolicy(500, 50, 1);
                try
                {
                    iResponse<bool> result = meter.OpenZero();
                    Assert.True(result.IsCorrect);
                    Assert.True(result.Result);
                }
                finally
                {
                    meter.Close();
                }
                // The requests are read after Close, and the ON command must be among them
                // whatever else was sent.
                Assert.Contains("VOLT:NULL:STATe ON", instrument.TextRequests(Encoding.ASCII));
            }
        }

        [Fact]
        public void Keithley2002ReadingWithoutTheNormalStatusLetterIsAFailedRead()
        {
            // An overflowed reading carries no 'N' (normal) status letter after the number.
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                command => command == ":FETCH?" ? "+9.900000E+37OVDC\n" : null))
            {
                Keithley2002 meter = new Keithley2002(IPAddress.Loopback, instrument.Port);
                meter.Policy = new Selbera.Comm.Commander.iPolicy(500, 50, 1);
                // No retries, so the single overflow reply decides the result.
                meter.RetryCount = 0;
                try
                {
                    iResponse<double> reading = meter.GetMeasureValue();
                    Assert.False(reading.IsCorrect);
                    // A reply does arrive here, and the expected code is Fault3001, the same code
                    // FRS4 gives for an abbreviated control mode.
                    Assert.Equal(Selbera.Comm.Commander.iErrorCode.Fault3001, reading.ErrorCode);
                }
                finally
                {
                    meter.Close();
                }
            }
        }
    }
}
