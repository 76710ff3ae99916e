using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;
using Selbera.Comm.Devices.Edgetech;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Edgetech DewMaster driver (a meter that streams its readings) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class DewPointMeterOverTcpTests
    {
        [Fact]
        public void ReadingsAreTakenWithThePointDecimalUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (StandInInstrument instrument = StandInInstrument.Streaming("DP = 12.34 C   AT = 23.45 C   RH = 45.67 %", 200))
            {
                DewMaster meter = new DewMaster(IPAddress.Loopback, instrument.Port);
                try
                {
                    // The culture is switched after the meter is created, so only the reading runs
                    // under the comma culture.
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                    DeviceCurrentInfo data = meter.GetCurrentData();

                    Assert.NotNull(data);
                    // A culture-sensitive parse under de-DE treats the point as a group separator
                    // and would not give 12.34.
                    Assert.Equal(12.34, data.DewPointTemperature.Value, 6);
                    Assert.Equal(23.45, data.CurrentTemperature.Value, 6);
                    Assert.Equal(45.67, data.RelativeHumidity.Value, 6);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    meter.Close();
                }
            }
        }

        [Fact]
        public void MirrorReadingsAreTakenWithThePointDecimalUnderACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            using (StandInInstrument instrument = StandInInstrument.Text('\n', Encoding.ASCII,
                command => command == "Tx?" ? "23.45\n" : command == "RH?" ? "45.67\n" : null))
            {
                Selbera.Comm.Devices.MBW373.MBW373 mirror = new Selbera.Comm.Devices.MBW373.MBW373(IPAddress.Loopback, instrument.Port);
                try
                {
                    Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                    // Tx? is answered with 23.45 and RH? with 45.67, each read through the Result
                    // of its response.
                    Assert.Equal(23.45, mirror.GetCurTemp().Result.Value, 6);
                    Assert.Equal(45.67, mirror.GetCurHumi().Result.Value, 6);
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    mirror.Close();
                }
            }
        }

        [Fact]
        public void DewStarReadingsAreTakenFromAReportWithUnits()
        {
            // No culture change here: the report puts unit letters straight after the numbers, as
            // in "Td=32.1C".
            using (StandInInstrument instrument = StandInInstrument.Streaming("Td=32.1C,Ts=30.7C,RH=86.9%", 200))
            {
                Selbera.Comm.Devices.SHINYEIDewStar.S1 meter = new Selbera.Comm.Devices.SHINYEIDewStar.S1(IPAddress.Loopback, instrument.Port);
                try
                {
                    Selbera.Comm.Devices.SHINYEIDewStar.DeviceCurrentInfo data = meter.GetCurrentData();

                    Assert.NotNull(data);
                    // Each field is matched by its label, so Td, Ts and RH must land in dew point,
                    // temperature and humidity respectively.
                    Assert.Equal(32.1, data.DewPointTemperature.Value, 6);
                    Assert.Equal(30.7, data.CurrentTemperature.Value, 6);
                    Assert.Equal(86.9, data.RelativeHumidity.Value, 6);
                }
                finally
                {
                    meter.Close();
                }
            }
        }
    }
}
