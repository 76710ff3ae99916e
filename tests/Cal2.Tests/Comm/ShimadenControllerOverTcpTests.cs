using System.Collections.Generic;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.SHIMADEN.Base;
using Selbera.Domain.Thermology;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The SHIMADEN temperature controller driver (ASCII frames "@" address "1" R/W register data
    /// ":" CR, here without checksum) against a stand-in.
    /// </summary>
    [Collection("Instruments")]
    public class ShimadenControllerOverTcpTests
    {
        [Fact]
        public void ReadingIsScaledByTheDecimalCountEvenWhenItsFirstReadFailed()
        {
            // Counts the reads of register 0113, so that only the very first one gets the error
            // frame and every later one gets a count of 1.
            int decimalsReads = 0;
            using (StandInInstrument instrument = StandInInstrument.Text('\r', Encoding.ASCII, request =>
            {
                // Index 4 holds the R/W character after "@", the two-character address and "1".
                // Every write is acknowledged with the same fixed frame.
                if (request[4] == 'W')
                    return "@011W00:\r";
                // The register number is the four characters that follow the R/W character.
                switch (request.Substring(5, 4))
                {
                    case "0040":
                        return "@011R00,32RS:\r";
                    case "0113":
                        // The decimal count (1) fails at the first read, during Open.
                        return decimalsReads++ == 0 ? "@011R07:\r" : "@011R00,0001:\r";
                    case "0100":
                        // Hex 00FD is 253; scaled by the decimal count of 1, this gives the 25.3
                        // asserted below.
                        return "@011R00,00FD:\r";
                    default:
                        return "@011R00,0000:\r";
                }
            }))
            {
                SHIMADEN_Base controller = new SHIMADEN_Base(IPAddress.Loopback, instrument.Port);
                controller.Policy = new iPolicy(10000, 100, 1, '\r');
                // With no retries, the error reply to the first decimal-count read is not retried
                // away inside that exchange.
                controller.RetryCount = 0;
                try
                {
                    // Open must report success even though the decimal-count read inside it
                    // failed.
                    Assert.True(controller.Open(new List<SHIMADENCommParam> { new SHIMADENCommParam("SR23") }));

                    iResponse<Temperature> temperature = controller.GetCurrentTemperature();

                    Assert.True(temperature.IsCorrect);
                    // Compared to 9 decimal places, so a value left unscaled (253) or scaled twice
                    // would fail here.
                    Assert.Equal(25.3, temperature.Result.Value, 9);
                    Assert.Equal(TemperatureUnit.C, temperature.Result.Unit);
                }
                finally
                {
                    controller.Close();
                }
            }
        }
    }
}
