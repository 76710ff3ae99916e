using System.Net;
using System.Text;
using Selbera.Comm.Device;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DAQ970A.Data;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The DAQ970A data-acquisition driver (SCPI) against a stand-in that answers line by line.
    /// </summary>
    [Collection("Instruments")]
    public class DAQ970AOverTcpTests
    {
        [Fact]
        public void ColdJunctionReplyTaggedWithItsChannelGivesTheValue()
        {
            // Earlier measurement calls leave FORM:READ:CHAN on, so the reply carries the channel.
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                command => command == "TEMPerature:RJUNction? (@101)" ? "+2.350000E+001,101\n" : null))
            {
                DAQ970A daq = new DAQ970A(IPAddress.Loopback, instrument.Port);
                try
                {
                    iResponse<CJCValue> cjc = daq.GetCJCTemperature(101);

                    Assert.True(cjc.IsCorrect);
                    Assert.Equal(23.5, cjc.Result.TemperatureValue, 6);
                    Assert.Equal(101, cjc.Result.ChannelIndex);
                }
                finally
                {
                    daq.Close();
                }
            }
        }
    }
}
