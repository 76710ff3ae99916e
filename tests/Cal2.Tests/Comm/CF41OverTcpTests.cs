using System.Net;
using System.Text;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The CF41 temperature controller driver (a SCPI device that asks SYST:ERR? after each
    /// setting) against a stand-in that refuses the set-point range.
    /// </summary>
    [Collection("Instruments")]
    public class CF41OverTcpTests
    {
        [Fact]
        public void ControlSettingsReportARefusedRange()
        {
            string last = null;
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.UTF8, command =>
            {
                if (command != "SYST:ERR?")
                {
                    last = command;
                    return null;
                }
                return last.StartsWith("SOURce:TEMPerature:RANGe") ? "-222,\"Data out of range\"\n" : "0,\"No error\"\n";
            }))
            {
                CF41 controller = new CF41(IPAddress.Loopback, instrument.Port);
                try
                {
                    // Unit, stability and duration settings are all answered with no error, so
                    // only the refused range can make the response incorrect.
                    ControllingTemperatureSettings settings = new ControllingTemperatureSettings
                    {
                        Unit = TemperatureUnit.C,
                        Stability = new Temperature(0.05, TemperatureUnit.C),
                        StabilityDurationTime = 5,
                        SetPointRange = new TemperatureRange(10, 50, TemperatureUnit.C)
                    };

                    iResponse response = controller.SetControllingTemperatureSettings(settings);

                    Assert.False(response.IsCorrect);
                    Assert.Contains("SOURce:TEMPerature:RANGe 10,50", instrument.TextRequests(Encoding.UTF8));
                }
                finally
                {
                    controller.Close();
                }
            }
        }
    }
}
