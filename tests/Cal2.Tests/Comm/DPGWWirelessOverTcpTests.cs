using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The wireless gauge gateway driver against a stand-in that answers ConST frames prefixed
    /// with the gauge's MAC, "mac:address:F:command:value".
    /// </summary>
    [Collection("Instruments")]
    public class DPGWWirelessOverTcpTests
    {
        [Fact]
        public void FreshBatteryIsEnergyLevelOne()
        {
            // Two fresh cells of 1.5 V each.
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                request => request == "AB12:255:R:OBATV" ? "AB12:255:F:OBATV:3.00\r\n" : null))
            {
                DPGW_Wireless gateway = new DPGW_Wireless(IPAddress.Loopback, instrument.Port);
                gateway.Policy = new iPolicy(10000, 100, 1, '\n');
                gateway.RetryCount = 0;
                gateway.MAC = "AB12";
                try
                {
                    iResponse<int> energy = gateway.GetBatteryEnergy();

                    Assert.True(energy.IsCorrect);
                    Assert.Equal(1, energy.Result);
                }
                finally
                {
                    gateway.Close();
                }
            }
        }
    }
}
