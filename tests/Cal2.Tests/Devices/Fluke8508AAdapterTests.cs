using System;
using Xunit;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// The Fluke 8508A multimeter adapter, as the program holds a configured device.
    /// </summary>
    public class Fluke8508AAdapterTests
    {
        public Fluke8508AAdapterTests()
        {
            ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        [Fact]
        public void DeviceNeverOpenedDisposes()
        {
            IDisposable device = new Cal2.Device.Fluke8508A.Fluke8508A();

            device.Dispose();
        }
    }
}
