using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Device.Interfaces.Base;
using Cal2.Device.Interfaces.BarCodeMaker;
using Cal2.MetrologyBase.BarcodeMaker;
using Selbera.Comm.Core;
using Xunit;

namespace Cal2.Tests.Devices
{
    /// <summary>
    /// The label printer adapter as the settings page creates it (by its class), handed a link to
    /// a stand-in printer on 127.0.0.1, checking for the printer and printing a label through its
    /// Selbera.Comm driver.
    /// </summary>
    [Collection("Instruments")]
    public class LabelPrinterOverTcpTests
    {
        public LabelPrinterOverTcpTests()
        {
            ProgramConfigFiles.EnsureSerialPortDefaults();
        }

        [Fact]
        public void LabelPrinterChecksAndPrintsThroughTheIntermecDriver()
        {
            // The printer answers its status query with a number and takes the label silently.
            using (StandInInstrument instrument = StandInInstrument.Lines(c => c == "^D" ? "0" : null))
            {
                // The settings page creates the printer by its class and hands it its link.
                IMaker maker = new Cal2.Device.IntermecPC43t.IntermecPC43t();
                ((IDevice)maker).CommSettings = new SocketCommSettings(System.Net.IPAddress.Loopback, instrument.Port, true, 2500);
                Assert.True(((IDevice)maker).Open());
                try
                {
                    Assert.True(maker.IsExist());
                    var label = new Dictionary<string, string> { { "BarcodeData", "SN-0042" }, { "TextData", "Gauge 0042" } };
                    Assert.True(maker.Print(new BarCodePrintData { BarcodeData = new List<Dictionary<string, string>> { label } }));
                }
                finally
                {
                    ((IDevice)maker).Close();
                }
                // What the printer received may still be on its way: up to 10 s.
                for (int i = 0; i < 500 && instrument.TextRequests(Encoding.ASCII).Intersect(new[] { "b70,25,Q,3,SN-0042", "A0,0,0,2,1,1,N,Gauge 0042" }).Count() < 2; i++)
                    System.Threading.Thread.Sleep(20);
                Assert.Contains("b70,25,Q,3,SN-0042", instrument.TextRequests(Encoding.ASCII));
                Assert.Contains("A0,0,0,2,1,1,N,Gauge 0042", instrument.TextRequests(Encoding.ASCII));
            }
        }
    }
}
