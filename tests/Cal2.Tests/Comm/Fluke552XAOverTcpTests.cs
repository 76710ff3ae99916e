using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke 5520A/5522A driver against a stand-in that answers its text queries line by line.
    /// </summary>
    [Collection("Instruments")]
    public class Fluke552XAOverTcpTests
    {
        [Fact]
        public void ResistanceReadBackIsCheckedOnACommaDecimalHost()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => "1500.000000,OHM,0.000000,0,0.00\n"))
            {
                Fluke552XA_ACal calibrator = new Fluke552XA_ACal(IPAddress.Loopback, instrument.Port);
                calibrator.Policy = new iPolicy(10000, 100, 1, '\n');
                calibrator.RetryCount = 0;
                try
                {
                    // The culture is set after the calibrator is built, so only the setting and
                    // its read-back run under de-DE. The finally block restores the saved culture
                    // so that later tests on this thread are unaffected.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    iResponse response = calibrator.SetSourceValue_OHM(new Resistance(1500, ResistanceUnit.Ohm));

                    Assert.True(response.IsCorrect);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    calibrator.Close();
                }
            }
        }
    }
}
