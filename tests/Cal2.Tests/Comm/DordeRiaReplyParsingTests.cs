/*
 * Feeds recorded device lines straight to the static parsers of the YAWS and DHC2 drivers, with no
 * connection, and checks the number each parser pulls out of its line.
 */
using Selbera.Comm.Devices.DordeRia;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The DordeRia drivers' parsers, fed the lines their devices stream.
    /// </summary>
    public class DordeRiaReplyParsingTests
    {
        [Fact]
        public void YawsReadsTheTaggedFieldsOfItsDataLine()
        {
            // One CR-separated line of the YAWS output, as the driver keeps it.
            const string line = "{@EG 355,@CG 22.9,@AGA 9950,@ACA 3695,@ABE 8084,@AEA 8049,@AEB 8049,@ADA 646,@ADB 602,@ADC 592,@ADD 582,@AAA 79.7,@AAB 79.7,@AAC 79.4,@AAD 80.8";

            double temperature, humidity, pressure;
            Assert.True(YAWS.TryParseTemperature(line, out temperature));
            Assert.True(YAWS.TryParseHumidity(line, out humidity));
            Assert.True(YAWS.TryParsePressure(line, out pressure));

            // The expected 64.6 and 995.0 are the line's 646 and 9950 fields divided by ten, while
            // 79.7 appears in the line as written.
            Assert.Equal(79.7, temperature, 6);
            Assert.Equal(64.6, humidity, 6);
            Assert.Equal(995.0, pressure, 6);
        }

        [Fact]
        public void Dhc2ReadsTheDewPointOfItsSampleLine()
        {
            const string line = "SAMPLE RH=  18.31(! 1.8%RH)  humi_wmo= 18.31(!A 1.8%RH),T=   6.95,U=   6.95,Duplex_Team_DHC2A=-11.92,dewpoint=  -2.87(!      2.90C)  dp_wmo=  -2.87(!A     2.90C)  CDP=2043.1,Pt=1010.0";

            double dewpoint;
            Assert.True(DHC2.TryParseDewpoint(line, out dewpoint));

            // The parser must take -2.87 from the dewpoint field, not the -11.92 before it or the
            // bracketed 2.90 after it.
            Assert.Equal(-2.87, dewpoint, 6);
        }
    }
}
