using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke 7526A process calibrator driver against a stand-in that answers its text
    /// queries line by line.
    /// </summary>
    [Collection("Instruments")]
    public class FlukeCalibratorOverTcpTests
    {
        private static Fluke7526Base Connect(StandInInstrument instrument)
        {
            Fluke7526Base calibrator = new Fluke7526Base(IPAddress.Loopback, instrument.Port);
            calibrator.Policy = new iPolicy(10000, 100, 1, '\n');
            calibrator.RetryCount = 0;
            return calibrator;
        }

        [Fact]
        public void CurrentReadingIsGivenInMilliamps()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => request == "VAL?" ? "0.004,A\n" : null))
            {
                Fluke7526Base calibrator = Connect(instrument);
                try
                {
                    iResponse<IPhysicalQuantity> current = calibrator.GetMeasureValue_mA();

                    Assert.True(current.IsCorrect);
                    Assert.Equal(4, current.Result.Value, 9);
                    Assert.Equal(CurrentUnit.mA, current.Result.Unit);
                }
                finally
                {
                    calibrator.Close();
                }
            }
        }

        [Fact]
        public void FaultReplyToASettingSplitsIntoCodeAndText()
        {
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => "Fault 401: output out of range\n"))
            {
                Fluke7526Base calibrator = Connect(instrument);
                try
                {
                    iResponse response = calibrator.Source_OHM(100);

                    Assert.False(response.IsCorrect);
                    Assert.Equal("Fault 401", response.ErrorCode.Code);
                    // The description keeps the space after the colon, so the split happens at the
                    // colon alone.
                    Assert.Equal(" output out of range", response.ErrorCode.Description);
                    // The setting and its two read-back queries go out as one semicolon-joined
                    // line, and after the fault nothing further is sent.
                    Assert.Equal(new[] { "OUT 100 OHM;OUT?;OUT?" }, instrument.TextRequests(Encoding.ASCII).ToArray());
                }
                finally
                {
                    calibrator.Close();
                }
            }
        }
    }
}
