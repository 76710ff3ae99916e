using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.FlukeTemperatureController;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke bath drivers' scan rate against a stand-in bath that answers "sr" with a rate of
    /// 0.5 °C/min and every other command with "ok".
    /// </summary>
    [Collection("Instruments")]
    public class FlukeTemperatureControllerOverTcpTests
    {
        private static StandInInstrument Bath()
        {
            return StandInInstrument.Text('\r', Encoding.ASCII, request => request == "sr" ? "srat: 0.5 C/min\r" : "ok\r");
        }

        private static T Connect<T>(T bath) where T : FlukeBaseDevice
        {
            bath.Policy = new iPolicy(10000, 100, 1, '\r');
            bath.RetryCount = 0;
            return bath;
        }

        [Fact]
        public void ScanRateInKelvinIsSentAsTheSameRateInCelsius()
        {
            using (StandInInstrument instrument = Bath())
            {
                Fluke6331 bath = Connect(new Fluke6331(new SocketCommSettings(IPAddress.Loopback, instrument.Port, true)));
                try
                {
                    // A scan rate is a temperature difference, so 0.5 K must go out as 0.5, not
                    // shifted by 273.15 as an absolute temperature would be.
                    iResponse response = bath.SetScanRate(new Temperature(0.5, TemperatureUnit.K));

                    Assert.True(response.IsCorrect);
                    Assert.Contains("sr=0.5", instrument.TextRequests(Encoding.ASCII));
                }
                finally
                {
                    bath.Close();
                }
            }
        }

        [Fact]
        public void ScanRateUnderACommaCultureIsWrittenAndReadWithADecimalPoint()
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            using (StandInInstrument instrument = Bath())
            {
                Fluke7321 bath = Connect(new Fluke7321(new SocketCommSettings(IPAddress.Loopback, instrument.Port, true)));
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    iResponse response = bath.SetScanRate(new Temperature(0.5, TemperatureUnit.C));

                    Assert.True(response.IsCorrect);
                    Assert.Contains("sr=0.5", instrument.TextRequests(Encoding.ASCII));
                }
                finally
                {
                    // The culture is restored before closing so that the change does not outlive
                    // the test.
                    Thread.CurrentThread.CurrentCulture = before;
                    bath.Close();
                }
            }
        }
    }
}
