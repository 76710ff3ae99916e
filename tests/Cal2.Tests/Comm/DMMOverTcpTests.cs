using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DMM;
using Selbera.Comm.Devices.DMM.Data;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The DMM driver's JSON replies against a stand-in that answers line by line.
    /// </summary>
    [Collection("Instruments")]
    public class DMMOverTcpTests
    {
        /// <summary>
        /// A channel config type that no device reply maps to.
        /// </summary>
        public class NotADeviceChannelConfig : DIFunctionChannelConfig
        {
        }

        private static List<DIFunctionChannelConfig> ChannelConfigReplying(string json)
        {
            using (StandInInstrument instrument = StandInInstrument.Lines(
                command => command == "JSON:MODule:CONFig?" ? json : null))
            {
                DMM dmm = new DMM(IPAddress.Loopback, instrument.Port);
                try
                {
                    iResponse<List<DIFunctionChannelConfig>> configs = dmm.GetChannelConfig();
                    Assert.True(configs.IsCorrect);
                    return configs.Result;
                }
                finally
                {
                    dmm.Close();
                }
            }
        }

        [Fact]
        public void ChannelConfigTypedByTheDeviceParsesIntoTheMappedType()
        {
            List<DIFunctionChannelConfig> configs = ChannelConfigReplying(
                "[{\"$type\":\"DMM.Module.Channels.DI.DIFunctionTCChannelConfig, DMM.Module.Channels\",\"Name\":\"CH1\"}]");

            Assert.IsType<DIFunctionTCChannelConfig>(configs[0]);
            Assert.Equal("CH1", configs[0].Name);
        }

        [Fact]
        public void ChannelConfigNamingATypeOutsideTheDeviceDataIsRefused()
        {
            string json = "[{\"$type\":\"" + typeof(NotADeviceChannelConfig).FullName + ", "
                + typeof(NotADeviceChannelConfig).Assembly.GetName().Name + "\",\"Name\":\"CH1\"}]";

            Assert.Throws<JsonSerializationException>(() => ChannelConfigReplying(json));
        }
    }
}
