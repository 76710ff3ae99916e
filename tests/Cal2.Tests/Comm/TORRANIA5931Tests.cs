using System.Net;
using System.Text;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.TORRANIA5931;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The TORRANIA5931 hygrometer driver against a stand-in that answers its reading query with
    /// the documented nine key=value fields.
    /// </summary>
    [Collection("Instruments")]
    public class TORRANIA5931Tests
    {
        [Fact]
        public void DocumentedReplyGivesDewPointTemperatureAndHumidity()
        {
            // The reply ignores the command. Fields are separated by underscores, and only d, t
            // and h are asserted below.
            using (StandInInstrument instrument = StandInInstrument.Lines(command =>
                "m=58.00_c=19.30_p=5070.99_h=53.51_a=0.25_n=1024.10_t=20.01_s=-1975014.61_d=9.60"))
            {
                Selbera.Comm.Devices.TORRANIA5931.TORRANIA5931 meter = new Selbera.Comm.Devices.TORRANIA5931.TORRANIA5931(IPAddress.Loopback, instrument.Port);
                // The test sets a policy but never calls Open before GetCurData.
                meter.Policy = new Selbera.Comm.Commander.iPolicy(2000, 50, 1);
                try
                {
                    iResponse<DeviceCurrentInfo> reading = meter.GetCurData();

                    Assert.True(reading.IsCorrect);
                    // d=9.60 is the dew point, t=20.01 the temperature and h=53.51 the relative
                    // humidity. Each is compared to 6 decimal places.
                    Assert.Equal(9.60, reading.Result.DewPointTemperature.Value, 6);
                    Assert.Equal(20.01, reading.Result.CurrentTemperature.Value, 6);
                    Assert.Equal(53.51, reading.Result.RelativeHumidity.Value, 6);
                }
                finally
                {
                    meter.Close();
                }
            }
        }
    }
}
