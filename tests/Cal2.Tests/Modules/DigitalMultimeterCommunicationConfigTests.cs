using System.IO.Ports;
using Cal2.Device.Communications;
using Cal2.Wpf.Modules.DigitalMultimeterTestProgram.Model;
using Xunit;

namespace Cal2.Tests.Modules
{
    /// <summary>
    /// The digital multimeter test program's connection settings (225): a new setting talks at
    /// 9600 baud, 8 data bits, no parity, two stop bits, and hands what the user set on to the
    /// configuration the meter's driver is given.
    /// </summary>
    public class DigitalMultimeterCommunicationConfigTests
    {
        [Fact]
        public void TheDriverGetsTheSerialDefaultsAndTheUsersAddresses()
        {
            DigitalMultimeterCommunicationConfig config = new DigitalMultimeterCommunicationConfig();
            config.CommModeID = 200;
            config.IPAddress = "192.168.0.20";
            config.Port = "5025";
            config.SerialPort = "COM3";
            config.GPIBAddress = "22";

            CommunicationConfiguration forDriver = config.GetCommunicationConfiguration();

            Assert.Equal(200, forDriver.CommunicationModeID);
            Assert.Equal("192.168.0.20", forDriver.IPAddress);
            Assert.Equal("5025", forDriver.Port);
            Assert.Equal("COM3", forDriver.SerialPort);
            Assert.Equal("22", forDriver.GPIBAddress);
            Assert.Same(config.SerialPortConfig, forDriver.SerialPortConfig);
            Assert.Equal(9600, forDriver.SerialPortConfig.Baudrate);
            Assert.Equal(8, forDriver.SerialPortConfig.DataBits);
            Assert.Equal(StopBits.Two, forDriver.SerialPortConfig.StopBits);
            Assert.Equal(Parity.None, forDriver.SerialPortConfig.Parity);
        }
    }
}
