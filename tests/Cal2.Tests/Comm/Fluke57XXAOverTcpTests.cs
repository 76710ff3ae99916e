/*
 * Checks that Fluke57XXA_ACal rejects a resistance setting whose read-back disagrees with the
 * request: every request is answered with 200 ohms while 100 ohms is asked for.
 */
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Domain.Electricity;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke 5700A/5720A driver against a stand-in that answers its text queries line by line.
    /// </summary>
    [Collection("Instruments")]
    public class Fluke57XXAOverTcpTests
    {
        [Fact]
        public void ResistanceReadBackFarAboveTheRequestFails()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => "200.000000,OHM,0.000000\n"))
            {
                Fluke57XXA_ACal calibrator = new Fluke57XXA_ACal(IPAddress.Loopback, instrument.Port);
                calibrator.Policy = new iPolicy(10000, 100, 1, '\n');
                // With no retries, the first mismatched read-back decides the response.
                calibrator.RetryCount = 0;
                try
                {
                    // A read-back of 200 against 100 requested is twice the value, so the setting
                    // must come back not correct.
                    iResponse response = calibrator.SetSourceValue_OHM(new Resistance(100, ResistanceUnit.Ohm));

                    Assert.False(response.IsCorrect);
                }
                finally
                {
                    calibrator.Close();
                }
            }
        }
    }
}
