using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.Calsaren;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Calsaren WTNDAQ-P-1605 pressure scanner driver (text commands ended by NUL) against a
    /// stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class PressureScannerOverTcpTests
    {
        [Fact]
        public void CalibrationCoefficientsAreWrittenWithADecimalPointUnderACommaCulture()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.ASCII, request => "A\0"))
            {
                WTNDAQ_P_1605 scanner = new WTNDAQ_P_1605(IPAddress.Loopback, instrument.Port);
                scanner.Policy = new iPolicy(2000, 100, 1);
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    iResponse written = scanner.SetChannelCalCoefficient(new CalCoefficient { ChannelNumber = 1, Offset = 0.5, Slope = 1.25 });
                    Assert.True(written.IsCorrect);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    scanner.Close();
                }
                // Channel 1 as two hex digits, then the offset and the slope.
                Assert.Equal("v00100-01 0.5 1.25", instrument.TextRequests(Encoding.ASCII)[0]);
            }
        }
    }
}
