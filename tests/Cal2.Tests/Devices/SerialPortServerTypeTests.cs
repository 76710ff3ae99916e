using Cal2.Device.Communications;
using Xunit;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// A device's communication configuration (040) saved and read back keeps the serial port
    /// server type that was chosen: HUTOME stays HUTOME, not N/A.
    /// </summary>
    [Collection("ModuleBase")]
    public class SerialPortServerTypeTests
    {
        [Fact]
        public void ASavedHutomeServerReadsBackAsHutome()
        {
            CommunicationConfiguration config = new CommunicationConfiguration();
            config.SerialPortServerType = SerialPortServerType.HUTOME;

            CommunicationConfiguration loaded = CommunicationConfiguration.LoadConfig(config.BuildXML());

            Assert.True(loaded.SerialPortServerType != SerialPortServerType.NA);
            Assert.Same(SerialPortServerType.HUTOME, SerialPortServerType.Parse(loaded.SerialPortServerType.ID));
        }
    }
}
