using System;
using System.Net;
using System.Text;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Xunit;

namespace Cal2.Tests.Comm
{
    /// <summary>
    /// The Fluke PG7000 piston gauge and PPCH-G controller drivers against a stand-in: "UNIT" is
    /// answered as a four-character unit field followed by the type letter.
    /// </summary>
    [Collection("Instruments")]
    public class FlukePG7000OverTcpTests
    {
        [Fact]
        public void PressureTypeIsSentAndCheckedAsItsLetter()
        {
            AssertGaugeTypeIsSentAsItsLetter(port => new FlukePG7000(IPAddress.Loopback, port),
                device => ((FlukePG7000)device).SetPressureType(PressureType.Gauge));
        }

        [Fact]
        public void ThePPCHGControllerSendsThePressureTypeAsItsLetterToo()
        {
            AssertGaugeTypeIsSentAsItsLetter(port => new FlukePPCHGBase(IPAddress.Loopback, port),
                device => ((FlukePPCHGBase)device).SetPressureType(PressureType.Gauge));
        }

        private static void AssertGaugeTypeIsSentAsItsLetter(Func<int, FlukeBaseDevice> create, Func<FlukeBaseDevice, iResponse> setGauge)
        {
            // The reply starts on A. Only the exact command UNIT=kPaG turns it to G, and any other
            // UNIT= setting draws ERR #6, so a wrong letter or unit leaves the reply on A.
            string reply = "kPa A";
            using (StandInInstrument instrument = StandInInstrument.Lines(command =>
            {
                if (command == "UNIT=kPaG")
                    reply = "kPa G";
                else if (command.StartsWith("UNIT="))
                    return "ERR #6";
                // The setting itself is answered too, with the updated unit line, while every
                // other command gets no reply.
                return command == "UNIT" || command == "UNIT=kPaG" ? reply : null;
            }))
            {
                FlukeBaseDevice gauge = create(instrument.Port);
                gauge.Policy = new iPolicy(2000, 50, 1);
                try
                {
                    iResponse response = setGauge(gauge);

                    Assert.Contains("UNIT=kPaG", instrument.TextRequests(Encoding.ASCII));
                    Assert.True(response.IsCorrect);
                }
                finally
                {
                    gauge.Close();
                }
            }
        }
    }
}
