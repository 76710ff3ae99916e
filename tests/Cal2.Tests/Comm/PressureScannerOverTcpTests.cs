using System.Collections.Generic;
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
            // Every request, whatever it is, is acknowledged with A followed by the NUL
            // terminator.
            using (StandInInstrument instrument = StandInInstrument.Text('\0', Encoding.ASCII, request => "A\0"))
            {
                WTNDAQ_P_1605 scanner = new WTNDAQ_P_1605(IPAddress.Loopback, instrument.Port);
                scanner.Policy = new iPolicy(2000, 100, 1);
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // The culture is switched after the driver is built and restored in finally,
                // before the scanner is closed.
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

        [Fact]
        public void CimmGainsAreReadWithADecimalPointUnderACommaCulture()
        {
            // One reply holds two lines joined by CR LF, so the driver must split a single answer
            // into one gain per channel. Every other command gets OK.
            using (StandInInstrument instrument = StandInInstrument.Lines(command =>
                command == "LIST G" ? "SET GAIN 0 1.500000\r\nSET GAIN 1 2.250000" : "OK"))
            {
                Selbera.Comm.Devices.ScannerLibraries.CIMM_PSV16S_DSA scanner = new Selbera.Comm.Devices.ScannerLibraries.CIMM_PSV16S_DSA(IPAddress.Loopback, instrument.Port);
                scanner.Policy = new iPolicy(2000, 100, 1);
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    iResponse<Dictionary<int, double>> gains = scanner.GetAllChannelGain();
                    Assert.True(gains.IsCorrect);
                    // Under de-DE, 1.500000 parsed by culture would give 1500000. Both 1.5 and
                    // 2.25 are exact in binary, so exact equality holds.
                    Assert.Equal(1.5, gains.Result[0]);
                    Assert.Equal(2.25, gains.Result[1]);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    scanner.Close();
                }
            }
        }

        [Fact]
        public void ZenverelValveRunAndCalSendTheirOwnModeCodes()
        {
            using (StandInInstrument instrument = StandInInstrument.Binary(request => Encoding.ASCII.GetBytes("A")))
            {
                Selbera.Comm.Devices.ScannerLibraries.ZENVEREL_SMP_SCANNER_B scanner = new Selbera.Comm.Devices.ScannerLibraries.ZENVEREL_SMP_SCANNER_B(IPAddress.Loopback, instrument.Port);
                scanner.Policy = new iPolicy(2000, 100, 1);
                try
                {
                    // Run is sent first, then Cal, the order the later list comparison expects.
                    // The list has exactly two entries, so Close adds no recorded request.
                    Assert.True(scanner.SetCalValveState(Selbera.Comm.Devices.ScannerLibraries.CalValveState.Run).IsCorrect);
                    Assert.True(scanner.SetCalValveState(Selbera.Comm.Devices.ScannerLibraries.CalValveState.Cal).IsCorrect);
                }
                finally
                {
                    scanner.Close();
                }
                // Run is w1200 and Cal is w0C00, as the protocol lists them.
                Assert.Equal(new List<string> { "w1200", "w0C00" }, instrument.TextRequests(Encoding.ASCII));
            }
        }
    }
}
