/*
 * Checks that the SRH1M135ADR driver reads humidity from a tc= reply written with a point decimal,
 * even when the thread culture is de-DE. The driver keeps its default policy here.
 */
using System.Globalization;
using System.Net;
using System.Threading;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.SRH1M135ADR;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The SRH1M135ADR humidity generator driver (SCPI lines) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class HumidityGeneratorOverTcpTests
    {
        [Fact]
        public void HumidityIsReadWithThePointDecimalUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (StandInInstrument instrument = StandInInstrument.Lines(c => c == "FETC? (@tc)" ? "tc=45.2" : null))
            {
                SRH1M135ADR generator = new SRH1M135ADR(IPAddress.Loopback, instrument.Port);
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    iResponse<Humidity> humidity = generator.GetCurrentHumidity();

                    Assert.True(humidity.IsCorrect);
                    // Parsed with de-DE rules, where the point groups thousands, 45.2 would come
                    // back as 452.
                    Assert.Equal(45.2, humidity.Result.Value, 6);
                }
                finally
                {
                    // Restores the saved culture so that the change does not leak into later tests
                    // on this thread.
                    Thread.CurrentThread.CurrentCulture = culture;
                    generator.Close();
                }
            }
        }
    }
}
