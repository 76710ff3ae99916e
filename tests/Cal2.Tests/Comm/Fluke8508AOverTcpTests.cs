using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke 8508A driver against a stand-in that never answers its "X?" reading.
    /// </summary>
    [Collection("Instruments")]
    public class Fluke8508AOverTcpTests
    {
        [Fact]
        public void RangeChangeWithNoReadingIsNotCorrect()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII, request => null))
            {
                Fluke8508A meter = new Fluke8508A(IPAddress.Loopback, instrument.Port);
                meter.Policy = new iPolicy(300, 50, 1);
                try
                {
                    iResponse<bool> response = meter.ChangeToMeasure_Current(CurrentRange._2mA, CurrentReslution._6);

                    // Both the status and the boolean result must be false, so a missing reading
                    // may not turn into a true result.
                    Assert.False(response.IsCorrect);
                    Assert.False(response.Result);
                }
                finally
                {
                    meter.Close();
                }
            }
        }
    }
}
