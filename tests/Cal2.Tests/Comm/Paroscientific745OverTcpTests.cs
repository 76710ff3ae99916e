using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.ParoscientificBarometer;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Paroscientific 745 barometer driver against a stand-in that answers its version query.
    /// </summary>
    [Collection("Instruments")]
    public class Paroscientific745OverTcpTests
    {
        [Fact]
        public void OpeningContinuousUploadSendsTheContinuousSamplingCommand()
        {
            using (StandInInstrument instrument = StandInInstrument.Lines(c => c == "*0100VR" ? "*0001VR=Q1.00" : null))
            {
                Paroscientific745 barometer = new Paroscientific745(IPAddress.Loopback, instrument.Port);
                barometer.Policy = new iPolicy(10000, 100, 1, '\n');
                barometer.RetryCount = 0;
                try
                {
                    barometer.SetContinuousUploadState(OpenCloseState.Open);

                    // P4 is sent without waiting for a reply, so the stand-in is given a moment.
                    Stopwatch waited = Stopwatch.StartNew();
                    while (!instrument.TextRequests(Encoding.ASCII).Contains("*0100P4") && waited.ElapsedMilliseconds < 2000)
                        Thread.Sleep(20);
                    Assert.Contains("*0100P4", instrument.TextRequests(Encoding.ASCII));
                }
                finally
                {
                    barometer.Close();
                }
            }
        }
    }
}
